/*
 * Keeps the static isDrag flag true on every frame except while EasyTouch reports a two-finger
 * touch-down. OnPonchAction clears the flag and moves the pos object under grids.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class GestureCol : MonoBehaviour
{
    public static bool isDrag = true;
    Transform grids, pos;
    void Start()
    {
        grids = GameObject.Find("grids").transform;
        pos = GameObject.Find("pos").transform;
    }

    public void OnPonchAction()
    {
        isDrag = false;
        pos.SetParent(grids);
    }
    private void Update()
    {
        Gesture gesture = EasyTouch.current;

        if (gesture != null && gesture.type == EasyTouch.EvtType.On_TouchDown2Fingers)
        {
            return;
        }
        else
        {
            isDrag = true;
        }
    }
}

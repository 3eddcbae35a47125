/*
 * Drives a tap guide overlay: a finger image eases toward a target marker, and two static flags
 * switch it to its second tip or hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using EvriDor;

public class BlockGuideUICol : MonoBehaviour
{

    private Transform fingerPos;
    private Transform imgFinger;
    private Transform imgFinger2;
    private Text txtTips;
    public static bool isThree;

    void Awake()
    {
        // Relies on child order: 0 is the target, 1 the moving finger, 2 the tip text and 3 the
        // second finger.
        fingerPos = this.transform.GetChild(0);
        imgFinger = this.transform.GetChild(1);
        txtTips = this.transform.GetChild(2).GetComponent<Text>();
        imgFinger2 = this.transform.GetChild(3);
    }
    void OnEnable()
    {

    }
    void FixedUpdate()
    {
        // Moves 1.5% of the remaining distance each physics step, so it slows as it nears the
        // target.
        imgFinger.position = Vector3.Lerp(imgFinger.position, fingerPos.position, 0.015f);
    }
    void Start()
    {

    }
    void Update()
    {
        if (isSecond)
        {
            txtTips.text = "点击屏幕加速下落";
            imgFinger.gameObject.SetActive(false);
            imgFinger2.gameObject.SetActive(true);
        }
        if (isThree)
        {
            this.gameObject.SetActive(false);
        }
    }
    static public bool isSecond = false;
}

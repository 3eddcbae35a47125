using UnityEngine;
using EvriDor.Managers;


public class PlayPanelCol : MonoBehaviour
{
    public GameObject AllGuanPanel;
    // Use this for initialization
    void Start()
    {
        
    }
}

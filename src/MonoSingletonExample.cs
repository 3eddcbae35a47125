using UnityEngine;
using EvriDor;
using EvriDor.Managers;

public class MonoSingletonExample : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }
}

/*
 * Example pool use: takes ten objects named "PlayerBall_01" from WObjectPool and places each at
 * the main camera's position.
 */
using UnityEngine;
using EvriDor;
using EvriDor.Pool;

public class PoolExample : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < 10; i++)
        {
            obj = WSingleton<WObjectPool>.Instance.GetObj("PlayerBall_01");
            obj.transform.position = Camera.main.transform.position;
        }

    }

    GameObject obj;
}

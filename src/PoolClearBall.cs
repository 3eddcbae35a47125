using System.Collections;
using UnityEngine;
using EvriDor;
using EvriDor.Pool;

/// <summary>
/// Temp class to clear ball preb in scenes.
/// </summary>
public class PoolClearBall : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(ClearCube());
    }
    IEnumerator ClearCube()
    {
        yield return new WaitForSeconds(3f);
        WSingleton<WObjectPool>.Instance.RecycleObj(this.gameObject);
    }
}

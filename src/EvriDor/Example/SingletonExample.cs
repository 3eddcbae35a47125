/*
 * Demonstrates WSingleton: a nested class with a private constructor, reached through
 * DebugMgr.Instance, logs one line when the component starts.
 */
using UnityEngine;

namespace EvriDor.Example
{
    public class SingletonExample : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            DebugMgr.Instance.ToLog();
        }

        private class DebugMgr : WSingleton<DebugMgr>
        {
            private DebugMgr()
            { }

            public void ToLog()
            {
                Debug.Log("singleton");
            }

        }

    }
}

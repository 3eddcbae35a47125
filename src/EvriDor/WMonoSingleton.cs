/*
 * Lazily resolves one instance of T. The first Instance read takes a T already in the scene, or
 * else makes a GameObject named after T. It then calls OnSingletonInit once, and again if the
 * instance is destroyed and resolved anew.
 */
using UnityEngine;

namespace EvriDor
{
    /// <summary>
    /// 场景单例：优先使用场景中已有的对象
    /// </summary>
    public abstract class WMonoSingleton<T> : MonoBehaviour where T : WMonoSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    instance.OnSingletonInit();
                }
                return instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}

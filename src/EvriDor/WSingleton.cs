/*
 * Lazily creates one instance of T on the first Instance read, on a new GameObject kept across
 * scene loads. It never looks for an existing scene object, and it calls OnSingletonInit once per
 * creation.
 */
using UnityEngine;

namespace EvriDor
{
    /// <summary>
    /// 单例：首次访问时创建，跨场景保留
    /// </summary>
    public abstract class WSingleton<T> : MonoBehaviour where T : WSingleton<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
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

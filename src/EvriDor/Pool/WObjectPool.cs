/*
 * Pools GameObjects by name. RecycleObj deactivates an object and pushes it onto the stack for
 * obj.name. GetObj pops the most recently recycled object that still exists and reactivates it, or
 * else instantiates a copy of what ResourcesManager returns.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;

namespace EvriDor.Pool
{
    /// <summary>
    /// 对象池：按名字回收和复用对象
    /// </summary>
    public class WObjectPool : WSingleton<WObjectPool>
    {
        private Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();

        public GameObject GetObj(string name)
        {
            Stack<GameObject> objs;
            if (pool.TryGetValue(name, out objs))
            {
                while (objs.Count > 0)
                {
                    GameObject obj = objs.Pop();
                    // An object destroyed while pooled compares equal to null, so the loop pops
                    // past it and drops it.
                    if (obj != null)
                    {
                        obj.SetActive(true);
                        return obj;
                    }
                }
            }
            GameObject newObj = Instantiate(WSingleton<ResourcesManager>.Instance.CreateGameObject(name));
            // Renaming drops the "(Clone)" suffix that Instantiate adds, so RecycleObj later files
            // the copy under the requested key.
            newObj.name = name;
            return newObj;
        }

        public void RecycleObj(GameObject obj)
        {
            obj.SetActive(false);
            if (!pool.ContainsKey(obj.name))
            {
                pool[obj.name] = new Stack<GameObject>();
            }
            pool[obj.name].Push(obj);
        }
    }
}

/*
 * Pool of inactive copies of one prefab, kept under this transform. Init clones a first batch.
 * Spawn pops a free copy, records it as handed out, reparents and activates it, and grows the pool
 * when no copy is free. Despawn hides the copy, moves it back under the pool and returns it to the
 * free stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameObjectPool : MonoBehaviour
    {
        GameObject orig;
        string objName;
        List<GameObject> list = new List<GameObject>();
        Stack<GameObject> free = new Stack<GameObject>();
        List<GameObject> spawned = new List<GameObject>();

        public bool Ready { get; private set; }

        public void Init(GameObject _orig, string _objName)
        {
            this.orig = _orig;
            this.objName = _objName;
            orig = _orig;
            Enlarge();
            Ready = true;
        }

        int NewCapacity()
        {
            // The first batch is 8, and each growth doubles the total: 8, 16, 32.
            if (list.Count == 0) return 8;
            else return list.Count * 2;
        }

        void Enlarge()
        {
            int size = NewCapacity();
            // One growth is capped at 999 new copies.
            int i = 1000;

            while (list.Count < size && --i > 0)
            {
                var go = Instantiate(orig, transform, false);
                go.name = objName;
                go.gameObject.SetActive(false);
                list.Add(go);
                free.Push(go);
            }
        }

        public GameObject Spawn(Transform parent)
        {
            if (free.Count <= 0)
            {
                Enlarge();
                return SpawnFromFree(parent);
            }
            else
            {
                return SpawnFromFree(parent);
            }
        }

        GameObject SpawnFromFree(Transform parent)
        {
            var go = free.Pop();
            spawned.Add(go);

            // With no parent, the copy stays under the pool transform.
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }

            go.gameObject.SetActive(true);

            return go;
        }

        public void Despawn(GameObject res)
        {
            res.gameObject.SetActive(false);
            res.transform.SetParent(transform, false);
            free.Push(res);
            spawned.Remove(res);
        }

        public bool CanDespawn(GameObject res)
        {
            // True only while the object is handed out by this pool, between Spawn and Despawn.
            return spawned.Contains(res);
        }
    }
}

/*
 * Map base component that exposes a serialized camera slot and routes Load and Unload to hooks
 * that subclasses can override.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class BaseMap : MonoBehaviour
    {
        [SerializeField]
        private Transform camSlot;
        public Transform CamSlot { get { return camSlot; } }

        public void Load()
        {
            OnLoad();
        }

        public void Unload()
        {
            // A garbage collection is requested before the subclass hook runs.
            GC.Collect();
            OnUnload();
        }

        protected virtual void OnLoad() { }
        protected virtual void OnUnload() { }
    }
}

/*
 * Base component for pooled game objects: it tracks a spawned flag, shows and hides its
 * GameObject, and gives subclasses hooks for show, spawn and despawn. Spawn sets the flag and then
 * calls OnSpawn. Despawn calls OnDespawn, clears the flag and then raises Despawned, so listeners
 * already see the object as not spawned. The trace helpers join their arguments with spaces and
 * log the result.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public abstract class BaseObj : MonoBehaviour
    {
        public event EventHandler Despawned;

        /// <summary>
        /// Subclasses may override this count; CommandLine returns 4.
        /// </summary>
        public virtual int PreSpawn { get { return 8; } }
        public bool Spawned { get { return spawned; } }
        public bool NotSpawned { get { return !spawned; } }

        private bool spawned;

        public void SetEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);

            // OnShow runs only when enabling, after the GameObject is already active.
            if (enabled) OnShow();
        }

        public virtual void Activate()
        {
            SetEnabled(true);
        }

        public virtual void Deactivate()
        {
            SetEnabled(false);
        }

        public void Spawn(TypedPool _pool = null)
        {
            spawned = true;

            OnSpawn();
        }

        public void Despawn()
        {
            // OnDespawn still sees Spawned as true at this point.
            OnDespawn();

            spawned = false;

            Despawned.SafeRaise(this, EventArgs.Empty);
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnSpawn()
        {
        }

        protected virtual void OnDespawn()
        {
        }

        protected void trace(params object[] values)
        {
            string s = string.Empty;
            string delim = " ";

            // Each value gets a trailing space, so ("hp", 5) logs "hp 5 ".
            foreach (var value in values) {
                s += value.ToString() + delim;
            }

            UnityEngine.Debug.Log(s);
        }

        protected void traceWarning(params object[] values)
        {
            string s = string.Empty;
            string delim = " ";

            foreach (var value in values) {
                s += value.ToString() + delim;
            }

            UnityEngine.Debug.LogWarning(s);
        }

        protected void traceError(params object[] values)
        {
            string s = string.Empty;
            string delim = " ";

            foreach (var value in values) {
                s += value.ToString() + delim;
            }

            UnityEngine.Debug.LogError(s);
        }
    }
}

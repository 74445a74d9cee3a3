/*
 * Spawns a character skin under a slot when the map loads, subscribes to the UI root's skin and
 * emodji events, and applies the profile's saved skin straight away. Each change swaps the skin or
 * emodji on the spawned character and then calls a virtual hook for subclasses. Unload removes the
 * same three handlers before despawning the character.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class MapMenu : BaseMap
    {
        [SerializeField]
        private Transform charSlot;

        protected CharSkin skin;

        public Transform CharSlot => charSlot;

        protected override void OnLoad()
        {
            Debug.Log("[*&^%$#@!`] MapMenu->OnLoad....");
            // The character must exist before the handlers are attached and UpdateSkin runs,
            // because every handler dereferences skin.
            skin = Boot.Spawn<CharSkin>(CharSlot);
            Boot.UIRoot.Skins.OnSkinChanged += UpdateSkin;
            Boot.UIRoot.Emodji.OnEmodjiChanged += UpdateEmodji;
            Boot.UIRoot.Emodji.OnEmodjiSelected += SelectedEmodji;
            UpdateSkin(Boot.Data.Profile.skin);
        }

        public void UpdateSkin(string newSkin)
        {
            skin.SetSkin(Boot.Data.Game.GetSkin(newSkin));
            OnUpdateSkin();
        }

        public void UpdateEmodji(int id)
        {
            skin.SetEmodji(Boot.Data.Game.GetEmodji(id));
            OnUpdateSkin();
        }

        public void SelectedEmodji()
        {
            skin.Animator.SetTrigger("Cancel_Emodji");
        }

        /// <summary>
        /// Empty hook that runs after each skin or emodji update, for subclasses to override.
        /// </summary>
        protected virtual void OnUpdateSkin()
        {

        }

        protected override void OnUnload()
        {
            // Unsubscribing comes before skin is cleared, so a later event cannot reach a null
            // character.
            Boot.UIRoot.Skins.OnSkinChanged -= UpdateSkin;
            Boot.UIRoot.Emodji.OnEmodjiChanged -= UpdateEmodji;
            Boot.UIRoot.Emodji.OnEmodjiSelected -= SelectedEmodji;
            skin.Despawn();
            skin = null;
        }
    }
}

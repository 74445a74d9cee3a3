using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// One weapon cell of the equipment panel: the weapon icon over its shadow, the ammo as
    /// clip/reserve, a selection frame, and the button that picks it.
    /// </summary>
    public class UISlot : MonoBehaviour
    {
        [SerializeField]
        private ButtonAdvanced btnSlot;
        [SerializeField]
        private Image iconWeapon;
        [SerializeField]
        private Image iconWeaponShadow;
        [SerializeField]
        private Text textAmmo;
        [SerializeField]
        private GameObject selected;

        public ButtonAdvanced BtnSlot
        {
            get { return btnSlot; }
        }

        public Image IconWeaponShadow
        {
            get { return iconWeaponShadow; }
        }

        public void SetEmpty()
        {
            iconWeapon.gameObject.SetActive(false);
            textAmmo.text = string.Empty;
            SetSelected(false);
        }

        public void SetSelected(bool val)
        {
            selected.SetActive(val);
        }

        public void SetWeaponIcon(Sprite icon)
        {
            iconWeapon.sprite = icon;
            iconWeapon.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shown as "clip/ammo", e.g. 30/70.
        /// </summary>
        public void SetAmmo(int clip, int ammo)
        {
            textAmmo.text = clip + "/" + ammo;
        }
    }
}

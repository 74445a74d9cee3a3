using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Sniper scope overlay with its own fire button; UIBattle reads the button while the scope
    /// is shown.
    /// </summary>
    public class UISniperAim : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced buttonFire;

        public ButtonAdvanced ButtonFire
        {
            get { return buttonFire; }
        }
    }
}

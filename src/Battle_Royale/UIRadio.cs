/*
 * Shows the radio prompt with a localized header and yes/no labels. The yes and no buttons are
 * exposed so other code can attach handlers. Enabling the panel hides the ad banner when an ads
 * manager exists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIRadio : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnYes;

        [SerializeField]
        private ButtonAdvanced btnNo;


        [Header("Localization")]
        [SerializeField]
        private Text headerText;

        [SerializeField]
        private Text btnYesText;

        [SerializeField]
        private Text btnNoText;

        private Localization localization;

        public ButtonAdvanced BtnYes {
            get {
                return btnYes;
            }
        }

        public ButtonAdvanced BtnNo {
            get {
                return btnNo;
            }
        }

        protected override void OnSpawn ()
        {
            // Runs BaseUI's spawn logic before subscribing to language changes.
            base.OnSpawn ();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        public void InitLocalization()
        {
            headerText.text = localization.Get ("radioHeaderEnough");
            btnYesText.text = localization.Get ("yes");
            btnNoText.text = localization.Get ("no");
        }

        void OnEnable()
        {
            // Boot.AdsManager can be null, so the banner is hidden only when a manager is set.
            if (Boot.AdsManager != null)
                Boot.AdsManager.HideBanner();
        }
    }

}

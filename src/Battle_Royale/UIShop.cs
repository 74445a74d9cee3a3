/*
 * Shop menu that exposes its buttons to other code through read-only properties and keeps its own
 * labels and radio count current. OnSpawn subscribes the label text to language changes and the
 * radio count to Boot.Data.OnRadiosChanged, then shows the current count once. Enabling the menu
 * hides any ad banner.
 */
namespace Battle_Royale
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UIShop : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnSkins;
        [SerializeField]
        private ButtonAdvanced btnEmodjis;
        [SerializeField]
        private ButtonAdvanced btnSlots;
        [SerializeField]
        private ButtonAdvanced btnCashShop;
        [SerializeField]
        private ButtonAdvanced btnBuyRadio;
        [SerializeField]
        private ButtonAdvanced btnUpgrade;
        [SerializeField]
        private Text textRadios;


        /// <summary>
        /// This class attaches no handlers to its buttons; other code reaches them only through
        /// these getters.
        /// </summary>
        public ButtonAdvanced BtnSkins
        {
            get { return btnSkins; }
        }

        public ButtonAdvanced BtnEmodjis
        {
            get { return btnEmodjis; }
        }

        public ButtonAdvanced BtnSlots
        {
            get { return btnSlots; }
        }

        public ButtonAdvanced BtnCashShop
        {
            get { return btnCashShop; }
        }

        public ButtonAdvanced BtnBuyRadio
        {
            get { return btnBuyRadio; }
        }

        public ButtonAdvanced BtnUpgrade
        {
            get { return btnUpgrade; }
        }

        [Header("Localization")]
        [SerializeField]
        private Text    btnSkinsText;
        [SerializeField]
        private Text    btnEmodjisText;
        [SerializeField]
        private Text    btnSlotsText;
        [SerializeField]
        private Text    btnCashShopText;
        [SerializeField]
        private Text    btnBuyRadioText;
        [SerializeField]
        private Text    btnUpgradeText;

        Localization    localization;

        protected override void     OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            // Label text is refreshed on each language change through this subscription.
            localization.OnLanguageChanged += InitLocalization;

            Boot.Data.OnRadiosChanged += UpdateRadios;
            // Called once directly because the event reports only later changes.
            UpdateRadios();
        }

        public void  InitLocalization()
        {
            btnSkinsText.text = localization.Get("skin");
            btnEmodjisText.text = localization.Get("emodji");
            btnSlotsText.text = localization.Get("slot");
            btnCashShopText.text = localization.Get("cash");
            btnBuyRadioText.text = localization.Get("radio");
            btnUpgradeText.text = localization.Get("upgrade");
        }

        private void UpdateRadios()
        {
            // Reads the count from the shared profile on each call instead of keeping a copy.
            textRadios.text = Boot.Data.Profile.radios.ToString();
        }

        private void OnEnable()
        {
            if (Boot.AdsManager != null)
            {
                Boot.AdsManager.HideBanner();
            }
        }
    }
}

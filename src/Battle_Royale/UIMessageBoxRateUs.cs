/*
 * Shows a rating prompt with two localized answers. ShowQuestion displays the dialog only while
 * canShowRate is true, which OnSpawn sets. Either answer clears the callbacks, runs the chosen
 * one, unsubscribes from language changes and destroys the dialog's GameObject. Escape only hides
 * the dialog, but it also unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBoxRateUs : BaseUI
    {

        [SerializeField]
        private Text title;
        
        [SerializeField]
        private Text message;

        [SerializeField]
        private ButtonAdvanced btnYes;

        [SerializeField]
        private ButtonAdvanced btnNo;

        [Header("Localization")]
        [SerializeField]
        private Text btnYesText;

        [SerializeField]
        private Text btnNoText;

        private System.Action yesCB;
        private System.Action noCB;

        private Localization localization;

        /// <summary>
        /// Set true in OnSpawn and not changed anywhere in this class. ShowQuestion does nothing
        /// while it is false.
        /// </summary>
        private bool canShowRate;

        protected override void OnSpawn ()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            // Fills the button labels immediately; later language changes refresh them through the
            // subscription.
            InitLocalization ();
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            canShowRate = true;
            
            Deactivate ();
        }

        public void InitLocalization()
        {
            btnYesText.text = localization.Get("rate_us_msg_5_star");
            btnNoText.text = localization.Get("rate_us_msg_1_4_star");
        }

        public void ShowQuestion (string caption, string msg, System.Action yesCallback, System.Action noCallback)
        {
            if (canShowRate) {
                title.text = caption;
                message.text = msg;
                yesCB = yesCallback;
                noCB = noCallback;
                btnYes.gameObject.SetActive (true);
                btnNo.gameObject.SetActive (true);
                Activate();
            }
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            HandleClick(yesCB);
        }

        private void BtnNo_OnClick (ButtonAdvanced button)
        {
            HandleClick (noCB);
        }

        /// <summary>
        /// The chosen callback arrives as a parameter before the fields are nulled, so clearing
        /// them does not change which action runs. The language handler is removed before Destroy
        /// so Localization holds no reference to a destroyed component.
        /// </summary>
        private void HandleClick(System.Action active)
        {
            Deactivate();
            yesCB = null;
            noCB = null;
            if (active != null) {
                active();
            }
            localization.OnLanguageChanged -= InitLocalization;
            Destroy (this.gameObject);
        }

        public void Close()
        {
            // After Close, a language change no longer updates the button labels, even if
            // ShowQuestion shows the dialog again.
            localization.OnLanguageChanged -= InitLocalization;
            gameObject.SetActive (false);
        }

        private void Update () {
            if (Input.GetKeyUp (KeyCode.Escape)) {
                Close();
            }
        }
    }
}

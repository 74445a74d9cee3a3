/*
 * Shows a reusable modal dialog in one of two modes: a yes/no question or a single-button message.
 * ShowQuestion or ShowMessage fills the texts, stores that mode's callbacks, chooses which buttons
 * are visible and activates the panel. A button click deactivates the panel, clears every stored
 * callback and then runs the one tied to that button. OnSpawn wires the buttons and the
 * language-change handler and starts the panel hidden. Escape hides the GameObject directly, so no
 * callback runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBox : BaseUI
    {

        [SerializeField]
        private Text title;
        
        [SerializeField]
        private Text message;

        [SerializeField]
        private ButtonAdvanced btnYes;

        [SerializeField]
        private ButtonAdvanced btnNo;

        [SerializeField]
        private ButtonAdvanced btnClose;

        [Header("Localization")]
        [SerializeField]
        private Text btnYesText;

        [SerializeField]
        private Text btnNoText;

        /// <summary>
        /// Callbacks for the current dialog. Each Show method sets the other mode's callbacks to
        /// null, so only the active mode's callbacks can be non-null.
        /// </summary>
        private System.Action yesCB;
        private System.Action noCB;
        private System.Action closeCB;

        private Localization localization;

        protected override void OnSpawn ()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            btnClose.OnClick += BtnClose_OnClick;
            
            Deactivate ();
        }

        public void InitLocalization()
        {
            btnYesText.text = localization.Get("yes");
            btnNoText.text = localization.Get("no");
        }

        public void ShowQuestion (string caption, string msg, System.Action yesCallback, System.Action noCallback)
        {
            title.text = caption;
            message.text = msg;
            yesCB = yesCallback;
            noCB = noCallback;
            // Clears any close callback left over from an earlier ShowMessage.
            closeCB = null;
            btnYes.gameObject.SetActive (true);
            btnNo.gameObject.SetActive (true);
            btnClose.gameObject.SetActive (false);
            Activate();
        }

        public void ShowMessage (string caption, string msg, System.Action closeCallback = null)
        {
            Debug.Log ("[*&^%$#@!] ShowMessage -> caption=" + caption
                                + ", msg=" + msg + "\n");
            title.text = caption;
            message.text = msg;

            yesCB = null;
            noCB = null;
            closeCB = closeCallback;

            btnYes.gameObject.SetActive (false);
            btnNo.gameObject.SetActive (false);
            btnClose.gameObject.SetActive (true);
            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // The callback is copied before the fields are cleared. It can then open a new dialog
            // and set fresh callbacks without them being wiped afterwards.
            var val = yesCB;
            yesCB = null;
            noCB = null;
            closeCB = null;
            if (val != null) {
                val ();
            }
        }

        private void BtnNo_OnClick (ButtonAdvanced button)
        {
            Deactivate();
            // Same pattern as the yes handler: copy, clear all three, then invoke.
            var val = noCB;
            yesCB = null;
            noCB = null;
            closeCB = null;
            if (val != null) {
                val();
            }
        }

        private void BtnClose_OnClick (ButtonAdvanced button)
        {
            Deactivate();
            var val = closeCB;
            yesCB = null;
            noCB = null;
            closeCB = null;
            if (val != null) {
                val();
            }
        }

        /// <summary>
        /// Hides the GameObject instead of calling Deactivate, so the stored callbacks stay set and
        /// none of them runs.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive (false);
        }

        private void Update () {
            if (Input.GetKeyUp (KeyCode.Escape)) {
                Close();
            }
        }
    }

}

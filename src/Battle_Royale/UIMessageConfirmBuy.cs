/*
 * Asks a yes/no purchase question with a caption and a price, then runs the callback for the
 * chosen answer. ShowQuestion stores both callbacks and activates the panel. Either button hides
 * the panel, clears both callbacks and runs only the one picked. Escape closes the panel without
 * running either callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageConfirmBuy : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text priceText;
        [SerializeField] private ButtonAdvanced btnYes;
        [SerializeField] private ButtonAdvanced btnNo;

        private Action yesCB;
        private Action noCB;

        [Header("Localization")]
        [SerializeField] private Text yes;
        [SerializeField] private Text no;
        private Localization localization;

        public void InitLocalization()
        {
            yes.text = localization.Get("yes");
            no.text = localization.Get("no");
        }

        protected override void OnSpawn()
        {
            btnYes.OnClick += BtnYes_OnClick;
            btnNo.OnClick += BtnNo_OnClick;
            Deactivate();

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        public void ShowQuestion(string caption, int price, Action yesCallback, Action noCallback = null)
        {
            title.text = caption;
            priceText.text = price.ToString();
            yesCB = yesCallback;
            // noCallback defaults to null, so pressing No then only closes the panel.
            noCB = noCallback;
            btnYes.gameObject.SetActive(true);
            btnNo.gameObject.SetActive(true);
            Activate();
        }

        void BtnYes_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // Both callbacks are cleared before the chosen one runs, so that callback can open a
            // new question without its new callbacks being erased.
            var cb = yesCB;
            yesCB = null;
            noCB = null;
            if (cb != null)
                cb();
        }

        void BtnNo_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            var cb = noCB;
            yesCB = null;
            noCB = null;
            if (cb != null)
                cb();
        }

        /// <summary>
        /// Hides the panel with SetActive instead of Deactivate. The stored callbacks stay until
        /// the next ShowQuestion overwrites them.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
        }
        private void Update()
        {
            // Update runs only while the object is active, so Escape is read only while the
            // question is showing.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}

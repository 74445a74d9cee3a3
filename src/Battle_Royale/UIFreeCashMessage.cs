/*
 * Shows a dismissible panel with a money amount and runs an optional callback once the panel is
 * closed. OnSpawn hooks up localization and the close button and starts the panel hidden.
 * ShowMessage sets the amount and the callback and activates the panel, and the close click hides
 * it and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIFreeCashMessage : BaseUI
    {
        [SerializeField] private Text title;
        [SerializeField] private Text moneyText;
        [SerializeField] private ButtonAdvanced btnClose;

        [Header("Localization")]
        [SerializeField] private Text TextTitle;
        [SerializeField] private Text TextTakeIt;

        private Localization localization;
        private Action closeCB;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            // Texts are reapplied whenever the language changes. InitLocalization is not called in
            // OnSpawn, so texts are set only on a change or by an outside call.
            localization.OnLanguageChanged += InitLocalization;
            btnClose.OnClick += BtnClose_OnClick;
            Deactivate();
        }

        public void InitLocalization()
        {
            TextTitle.text = localization.Get("gotFreeCahs");
            TextTakeIt.text = localization.Get("takeIt");
        }

        public void ShowMessage(int money, Action closeCallback = null)
        {
            moneyText.text = money.ToString();
            closeCB = closeCallback;
            Activate();
        }

        void BtnClose_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            // The callback is cleared before it runs, so a callback that calls ShowMessage again
            // keeps its new callback instead of having it wiped.
            var cb = closeCB;
            closeCB = null;
            if (cb != null)
                cb();
        }
    }


}

/*
 * Keeps a ready panel hidden until Show is called, then hides it again and runs the stored
 * callback when the ready button is pressed; readyText is refreshed from Localization on each
 * language change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{

    public class UIReady : BaseUI
    {
        [SerializeField]
        Transform container;
        [SerializeField]
        ButtonAdvanced btnReady;
        [Header("Localization")]
        [SerializeField]
        Text readyText;
        Localization localization;

        Action callback;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            // InitLocalization is public, so callers can also set the text directly, not only on
            // language changes.
            localization.OnLanguageChanged += InitLocalization;

            btnReady.OnClick += BtnReady_OnClick;
            // The panel starts hidden and becomes visible only through Show.
            container.gameObject.SetActive(false);
            Activate();
        }

        public void InitLocalization()
        {
            readyText.text = localization.Get("readyText");
        }

        public void Show(Action ready)
        {
            callback = ready;
            container.gameObject.SetActive(true);
        }

        void BtnReady_OnClick(ButtonAdvanced button)
        {
            container.gameObject.SetActive(false);
            // The callback is cleared before it runs, so it fires at most once per Show, and a
            // Show called from inside the callback keeps its new callback.
            var c = callback;
            callback = null;
            if (c != null) c();
        }
    }
}

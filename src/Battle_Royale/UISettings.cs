/*
 * Settings screen that ties its controls to stored settings and to the localization system.
 * OnSpawn links each language button to SwitchLanguage, subscribes InitLocalization to language
 * changes and shows the application version. OnInit binds the sensitivity slider, controller
 * buttons, quality buttons and music toggles to values from Settings.Inst. InitLocalization
 * refreshes the label text and marks the current language by showing one entry of active and
 * hiding the rest. Enabling the screen hides any ad banner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    using UnityEngine.UI;

    public class UISettings : UIPause
    {
        [SerializeField]
        private ButtonAdvanced  btnEn;
        [SerializeField]
        private ButtonAdvanced  btnRu;
        [SerializeField]
        private ButtonAdvanced  btnSp;
        [SerializeField]
        private ButtonAdvanced  btnSpLat;
        [SerializeField]
        private ButtonAdvanced  btnPt;
        [SerializeField]
        private ButtonAdvanced  btnPtBr;
        [SerializeField]
        private ButtonAdvanced  btnFr;
        [SerializeField]
        private ButtonAdvanced  btnDe;
        [SerializeField]
        private ButtonAdvanced  btnJa;
        [SerializeField]
        private ButtonAdvanced  btnKr;
        [SerializeField]
        private ButtonAdvanced  btnCn;
        [SerializeField]
        private ButtonAdvanced  btnCnt;
        [SerializeField]
        private List<GameObject> active;
        [SerializeField]
        private Text version;

        [Header("Localization")]
        [SerializeField]
        private Text LanguageText;

        protected override void	OnSpawn()
        {
            base.OnSpawn();
            // Subscribed in OnSpawn, so each later language change reloads the labels and moves
            // the marker.
            localization.OnLanguageChanged += InitLocalization;

            // Each button passes a fixed language to SwitchLanguage; the button argument itself is
            // ignored.
            btnEn.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.English);
                };
            btnRu.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.Russian);
                };
            btnSp.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.SpanishUA);
                };
            btnSpLat.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.SpanishLAT);
                };
            btnPt.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.PortugueseEU);
                };
            btnPtBr.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.PortugueseBR);
                };
            btnFr.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.French);
                };
            btnDe.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.German);
                };
            btnJa.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.Japanese);
                };
            btnKr.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.Korean);
                };
            btnCn.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.ChineseCN);
                };
            btnCnt.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
                {
                    SwitchLanguage(Localization.PseudoLanguage.ChineseTW);
                };
            version.text = Application.version;
        }

        public override void        OnInit()
        {
            sensitivityVar = Settings.Inst.Sensitivity;
            controllerVar  = Settings.Inst.Controller;
            qualityVar     = Settings.Inst.Quality;

            // The slider starts at the stored value. Moves are clamped to 0..1 before saving, the
            // same range UIRotate clamps the sensitivity to.
            sliderSens.value = sensitivityVar.Float;
            sliderSens.onValueChanged.AddListener((val) => { sensitivityVar.SetFloat(Mathf.Clamp01(val)); });

            // The controller setting is stored as an int, 1 for the new scheme and 0 for classic;
            // UpdateState refreshes the screen after each change.
            btnNew.OnClick += (ButtonAdvanced) => { controllerVar.SetInt(1); UpdateState(); };
            btnClassic.OnClick += (ButtonAdvanced) => { controllerVar.SetInt(0); UpdateState(); };

            // Quality levels 0, 1 and 2 belong to the low, medium and high buttons.
            btnLQ.OnClick += (ButtonAdvanced) => { UpdateQuality(0); };
            btnMQ.OnClick += (ButtonAdvanced) => { UpdateQuality(1); };
            btnHQ.OnClick += (ButtonAdvanced) => { UpdateQuality(2); };

            // Music buttons are optional; each one is wired only when it is assigned.
            if (MusicOn != null)
            {
                // Clicking the on button stores false and the off button stores true, so each
                // button switches music to the opposite state.
                MusicOn.OnClick += (btn) => {
                    Settings.Inst.MusicActive.SetBool(false);
                    UpdateState();
                };
            }

            if (MusicOff != null)
            {
                MusicOff.OnClick += (btn) => {
                    Settings.Inst.MusicActive.SetBool(true);
                    UpdateState();
                };
            }
        }

        public override void        InitLocalization()
        {
            labelSensitivity.text = localization.Get("labelSensitivity");
            labelController.text = localization.Get("labelController");
            labelNew.text = localization.Get("labelNew");
            labelClassic.text = localization.Get("labelClassic");
            labelLow.text = localization.Get("low");
            labelMed.text = localization.Get("medium");
            labelHigh.text = localization.Get("high");
            labelQuality.text = localization.Get("quality");
            LanguageText.text = localization.Get("language");
            // The markers follow the order of Localization.languages.
            ActiveShow(localization.GetIndex(localization.CurrentLang));
        }

        public void SwitchLanguage(Localization.PseudoLanguage langCode)
        {
            // The labels here are refreshed by InitLocalization, which OnSpawn subscribed to
            // OnLanguageChanged.
            localization.InitLang(langCode);
        }

        /// <summary>
        /// Shows only the marker whose position equals index and hides the others; an index outside
        /// 0..Count-1 hides all of them.
        /// </summary>
        public void ActiveShow(int index)
        {
            for (int i = 0; i < active.Count; i++)
            {
                if (i == index)
                    active[i].SetActive(true);
                else
                    active[i].SetActive(false);
            }
        }

        private void OnEnable()
        {
            // The null check lets the screen open when no ads manager exists.
            if (Boot.AdsManager != null)
            {
                Boot.AdsManager.HideBanner();
            }
        }
    }
}

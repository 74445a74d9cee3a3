/*
 * Drives the pause menu and its settings controls: sensitivity slider, controller scheme, graphics
 * quality and music state. OnInit runs from Awake, caches the setting variables from Settings.Inst
 * and hooks up the controls. Each change writes the setting and calls UpdateState to refresh the
 * icons, and a quality change also asks the quality manager to apply the level. UpdateState runs
 * again on every enable, so the panel reflects settings changed elsewhere. OnInit and
 * InitLocalization are virtual.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIPause : BaseUI
    {
        [SerializeField]
        protected ButtonAdvanced btnPause;

        [SerializeField]
        protected GameObject pauseObj;
        [SerializeField]
        protected ButtonAdvanced btnUnpause;

        [SerializeField]
        protected Slider sliderSens;

        [SerializeField]
        protected ButtonAdvanced btnNew;
        [SerializeField]
        protected ButtonAdvanced btnClassic;
        [SerializeField]
        protected Image iconNew;
        [SerializeField]
        protected Image iconClassic;

        [SerializeField]
        protected ButtonAdvanced MusicOn;
        [SerializeField]
        protected ButtonAdvanced MusicOff;
        [SerializeField]
        protected Image iconMusicOn;
        [SerializeField]
        protected Image iconMusicOff;

        [SerializeField]
        protected ButtonAdvanced btnLQ;
        [SerializeField]
        protected ButtonAdvanced btnMQ;
        [SerializeField]
        protected ButtonAdvanced btnHQ;
        [SerializeField]
        protected Image iconLQ;
        [SerializeField]
        protected Image iconMQ;
        [SerializeField]
        protected Image iconHQ;

        [SerializeField]
        protected ButtonAdvanced btnQuit;

        [Header("Localization")]
        [SerializeField]
        protected Text labelSensitivity, labelController, labelSettings, btnQuitText, labelSound, labelMusic, labelFX,
        labelNew, labelClassic, labelQuality, labelLow, labelMed, labelHigh;

        protected Localization localization;

        /// <summary>
        /// Cached from Settings.Inst in OnInit. UpdateState reads these, so OnInit must run before
        /// it.
        /// </summary>
        protected SettingVar sensitivityVar, controllerVar, qualityVar,
        musicActiveVar;

        public ButtonAdvanced BtnPause {
            get {
                return btnPause;
            }
        }

        public ButtonAdvanced BtnUnpause {
            get {
                return btnUnpause;
            }
        }

        public ButtonAdvanced BtnQuit {
            get {
                return btnQuit;
            }
        }

        /// <summary>
        /// Order matters: OnInit fills the setting variables that UpdateState reads.
        /// </summary>
        void Awake()
        {
            OnInit();
            UpdateState();
            testActive();
        }

        /// <summary>
        /// Refreshes the controls each time the menu is enabled, picking up settings changed while
        /// it was hidden.
        /// </summary>
        void OnEnable()
        {
            UpdateState();
        }

        protected override void OnSpawn ()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }


        public virtual void InitLocalization ()
        {
            labelSensitivity.text = localization.Get ("labelSensitivity");
            labelController.text = localization.Get ("labelController");
            labelNew.text = localization.Get ("labelNew");
            labelClassic.text = localization.Get ("labelClassic");
            btnQuitText.text = localization.Get ("btnQuitText");
            labelLow.text = localization.Get ("low");
            labelMed.text = localization.Get ("medium");
            labelHigh.text = localization.Get ("high");
            labelQuality.text = localization.Get ("quality");
        }

        public virtual void OnInit()
        {

            sensitivityVar = Settings.Inst.Sensitivity;
            controllerVar = Settings.Inst.Controller;
            qualityVar = Settings.Inst.Quality;

            // The slider is set before its listener is added, so this first assignment writes
            // nothing back to the setting.
            sliderSens.value = sensitivityVar.Float;

            sliderSens.onValueChanged.AddListener(val=>{
                // Clamp01 keeps the stored sensitivity within 0–1 whatever range the slider has.
                sensitivityVar.SetFloat(Mathf.Clamp01(val));
            });

            btnNew.OnClick += ButtonAdvanced =>{
                // Controller value 1 means the new scheme and 0 the classic one. UpdateState
                // treats any nonzero value as the new scheme.
                controllerVar.SetInt(1);
                UpdateState();
            };
            btnClassic.OnClick += ButtonAdvanced =>{
                controllerVar.SetInt(0);
                UpdateState();
            };

            // Quality levels 0, 1 and 2 correspond to low, medium and high, matching the three
            // icons in UpdateState.
            btnLQ.OnClick += ButtonAdvanced =>{
                UpdateQuality(0);
            };
            btnMQ.OnClick += ButtonAdvanced =>{
                UpdateQuality(1);
            };
            btnHQ.OnClick += ButtonAdvanced =>{
                UpdateQuality(2);
            };
    }

        /// <summary>
        /// The setting is written and the icons refreshed before the quality manager's
        /// UpdateQuality is called.
        /// </summary>
        protected void UpdateQuality(int value)
        {
            qualityVar.SetInt(value);
            UpdateState();
            Boot.QualityManager.UpdateQuality();
        }

        public void UpdateState()
        {
            sliderSens.value = sensitivityVar.Float;
            // Exactly one of the two controller icons is visible at a time.
            iconNew.gameObject.SetActive (controllerVar.Int != 0);
            iconClassic.gameObject.SetActive (controllerVar.Int == 0);

            // Exactly one quality icon shows for values 0–2; any other value hides all three.
            iconLQ.gameObject.SetActive (qualityVar.Int == 0);
            iconMQ.gameObject.SetActive (qualityVar.Int == 1);
            iconHQ.gameObject.SetActive (qualityVar.Int == 2);
            // The music buttons are optional. When both are present, only the one matching the
            // stored MusicActive flag is visible.
            if (MusicOn != null){
                MusicOn.gameObject.SetActive(Settings.Inst.MusicActive.Bool);
            }
            if (MusicOff != null){
                MusicOff.gameObject.SetActive(!Settings.Inst.MusicActive.Bool);
            }
        }

        private void testActive()
        {
            btnNew.gameObject.SetActive(true);
            btnClassic.gameObject.SetActive(true);
        }

        /// <summary>
        /// Toggles only the pause content object; this component stays active.
        /// </summary>
        public void SetPaused(bool _paused){
            pauseObj.SetActive (_paused);
        }
    }

}

/*
 * Runs the in-match HUD: target and victim counters, match and timer texts, and the battle-ring
 * timer with its fill image. OnSpawn creates two minimaps drawn behind the other HUD elements and
 * routes their unpause buttons and the map button to one click handler, which toggles the minimap
 * matching Boot.Starter.mapBattleName. A click only sets a flag; UpdateInput turns it into
 * MapPressed for one poll and clears it. OnShow picks ally and enemy labels for group and zombie
 * modes and the default labels otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMatch : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnMap;

        [SerializeField]
        private Text textTargets;

        [SerializeField]
        private Text textVictims;

        [SerializeField]
        private Text textMatch;

        [SerializeField]
        private Text textTimer;

        [SerializeField]
        private Text battleRingTimerText;

        [SerializeField]
        private Image battleRingTimerImage;

        [Header("Localization")]
        [SerializeField]
        private Text labelTargets;

        [SerializeField]
        private Text labelVictims;

        private Localization localization;

        /// <summary>
        /// Click latch set by OnMapBtnClick and consumed by UpdateInput.
        /// </summary>
        private bool map;

        private UIMiniMap miniMap;

        private UIMiniMap miniMapPripyat;

        public bool MapPressed
        {
            get;
            private set;
        }

        /// <summary>
        /// Leaving the HUD clears the ring timer, disables the map button and hides both minimaps,
        /// so the next match starts from the same state.
        /// </summary>
        private void OnDisable()
        {
            battleRingTimerText.text = string.Empty;
            battleRingTimerImage.fillAmount = 1f;

            ActiveBtnMap(false);

            miniMap.SetEnabled(false);
            miniMapPripyat.SetEnabled(false);
        }

        private void OnEnable()
        {
            battleRingTimerText.text = string.Empty;
            battleRingTimerImage.fillAmount = 1f;
        }

        protected override void OnShow()
        {
            if (Boot.GameModeHandler.GameMode == GameMode.Group || Boot.GameModeHandler.GameMode == GameMode.Zombies)
            {
                this.labelTargets.text = this.localization.Get("labelAllies");
                this.labelVictims.text = this.localization.Get("labelEnemies");
            }
            else
            {
                InitLocalization();
            }
        }

        private StringFast str = new StringFast(32);
        protected override void OnSpawn()
        {
            this.miniMap = Boot.Create<UIMiniMap>(base.transform);
            // Sibling index 0 makes the minimap draw first, so the other HUD elements render on
            // top of it.
            this.miniMap.transform.SetSiblingIndex(0);
            this.miniMap.SetEnabled(false);
            this.miniMap.BtnUnpause.OnDown += new ButtonHandler(this.OnMapBtnClick);


            this.miniMapPripyat = Boot.Create<UIMiniMapPripyat>(base.transform);
            this.miniMapPripyat.transform.SetSiblingIndex(0);
            this.miniMapPripyat.SetEnabled(false);
            this.miniMapPripyat.BtnUnpause.OnDown += new ButtonHandler(this.OnMapBtnClick);




            this.btnMap.OnDown += new ButtonHandler(this.OnMapBtnClick);

            // The map button stays disabled until ActiveBtnMap(true) is called.
            this.btnMap.enabled = false;

            this.SetTargets(0);
            this.SetVictims(0);
            this.SetMatch(string.Empty);

            this.localization = Boot.Localization;
            this.localization.OnLanguageChanged += new Localization.LocalizationHandler(this.InitLocalization);

            this.battleRingTimerText.text = string.Empty;
            this.battleRingTimerImage.fillAmount = 1f;
        }

        private void OnMapBtnClick(ButtonAdvanced btn)
        {
            this.map = true;
            Debug.Log("[@!] OnMapBtnClick");
            // Random.Range with int arguments excludes the upper bound, so values 0 to 2 out of 0
            // to 9 make about 3 in 10 clicks call the static method on the Android Java class.
            if (Random.Range(0, 10) < 3)
            {

                AndroidJavaClass toast = new AndroidJavaClass("org.roid.sharp.ILBridge");
                toast.CallStatic("mediaLoadInter");
            }

            if (Boot.Starter.mapBattleName == "Map_Battle")
            {
                // Inverting the current active state lets the same button open and close the
                // minimap.
                this.miniMap.SetEnabled(!this.miniMap.gameObject.activeSelf);
                this.miniMap.ActiveMap();
            }
            else
            {
                this.miniMapPripyat.SetEnabled(!this.miniMapPripyat.gameObject.activeSelf);
                this.miniMapPripyat.ActiveMap();
            }

        }

        public void InitLocalization()
        {
            this.labelTargets.text = this.localization.Get("labelTargets");
            this.labelVictims.text = this.localization.Get("labelVictims");


        }

        public void SetGroup(int enemies, int allies)
        {
            // In group modes allies go into textTargets and enemies into textVictims, matching the
            // labels OnShow sets.
            this.textTargets.text = allies.ToString();
            this.textVictims.text = enemies.ToString();
        }

        public void SetTargets(int val)
        {
            this.textTargets.text = str.S(val).ToString();
        }

        public void SetVictims(int val)
        {
            this.textVictims.text = str.S(val).ToString();
        }

        public void SetMatch(string val)
        {
            this.textMatch.text = val;
        }

        public void SetTime(string val)
        {
            this.textTimer.text = val;
        }

        public void ActiveBtnMap(bool val)
        {
            this.btnMap.enabled = val;
        }

        public void UpdateInput()
        {
            // Copying then clearing makes MapPressed true for exactly one call after a click.
            this.MapPressed = this.map;
            this.map = false;
        }
        /// <summary>
        /// The ring timer is red while the ring shrinks and white while it pauses.
        /// </summary>
        public void SetStateTimer(bool stste)
        {
            battleRingTimerImage.color = stste ? Color.red : Color.white;
        }
        /// <summary>
        /// Seconds left of the current ring phase (a phase lasts 60 s).
        /// </summary>
        public void SetTimeTimer(int time)
        {
            battleRingTimerText.text = str.S(time).ToString();
            // For example 45 gives a fill of 0.75, and 0 empties the image.
            battleRingTimerImage.fillAmount = time / 60f;
        }

    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Defeat screen: who killed the player, the place taken, the reward already credited and the
    /// kills; Leave returns to the menu.
    /// </summary>
    public class UIDefeat : BaseUI
    {
        [SerializeField] private Text textKiller;
        [SerializeField] private Text textPlace;
        [SerializeField] private Text textReward;
        [SerializeField] private Text textKills;
        [SerializeField] private ButtonAdvanced btnLeave;

        [Header("Localization")]
        [SerializeField] private Text killsLabel;
        [SerializeField] private Text btnLeaveText;

        private Localization localization;

        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            btnLeave.OnClick += BtnLeave_OnClick;
        }

        public void InitLocalization()
        {
            killsLabel.text = localization.Get("youKilled");
            btnLeaveText.text = localization.Get("collect");
        }

        /// <summary>
        /// The place is the count of players still in the match, the player included, e.g. 5 gives #5.
        /// </summary>
        public void Show(string killer, int players, int reward, int kills)
        {
            textKiller.text = killer;
            textPlace.text = "#" + players;
            textReward.text = reward.ToString();
            textKills.text = kills.ToString();
            Activate();
        }

        /// <summary>
        /// Leaving the match another way (pause, quit) must not carry the screen into the menu.
        /// </summary>
        void Update()
        {
            if (Boot.UIRoot.GetMainState != UIRoot.MainState.Game)
                Deactivate();
        }

        void BtnLeave_OnClick(ButtonAdvanced button)
        {
            Deactivate();
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
                Boot.UIRoot.LeaveGame();
        }
    }
}

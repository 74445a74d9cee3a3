/*
 * Fills a leaderboard screen from Boot.LeaderboardManager data, with two tab buttons that swap two
 * groups of transforms and reload the list from the wins or kills data. Initialize() subscribes to
 * PlayersStatistics and requests statistics; the handler removes itself, then loads the kills
 * data. Initialize(players, current) rebuilds the view: positions 1 to 3 fill the fixed top3
 * items, every other entry gets a clone of template under parentForItems, and the current user's
 * row is written into templateCurrent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UILeaderboard : BaseObj
    {
        /// <summary>
        /// Fixed items for positions 1 to 3; the index is position minus one, so the list needs at
        /// least three entries.
        /// </summary>
        [SerializeField]
        private System.Collections.Generic.List<LeaderboardItem> top3;

        [SerializeField]
        private LeaderboardItem template;

        [SerializeField]
        private LeaderboardItem templateCurrent;

        [SerializeField]
        private LeaderboardItem templateCurrentLine;

        [SerializeField]
        private Transform parentForItems;

        [SerializeField]
        private Transform[] _groupsWin;

        [SerializeField]
        private Transform[] _groupsKills;

        [SerializeField]
        private ButtonAdvanced _buttonWins;

        [SerializeField]
        private ButtonAdvanced _buttonKills;



        [Header("Localization Winner active")]
        [SerializeField]
        private Text TextTitle;

        [Header("Localization Winner dis")]
        [SerializeField]
        private Text TextTitleWinnersDis;

        [Header("Localization Kills active")]
        [SerializeField]
        private Text TextTitleKills;

        [Header("Localization Kills dis")]
        [SerializeField]
        private Text TextTitleKillsDis;

        [Header("Localization Kills dis")]
        [SerializeField]
        private Text TextTitleTops;


        /// <summary>
        /// Clones made by the last rebuild; each Initialize call destroys and clears them first, so
        /// rows never pile up across reloads.
        /// </summary>
        private System.Collections.Generic.List<LeaderboardItem> cached = new System.Collections.Generic.List<LeaderboardItem>();

        private Localization localization;

        private void OnClickWins(ButtonAdvanced btn)
        {
            ShowOrHideGroup(false, _groupsWin);
            ShowOrHideGroup(true, _groupsKills);

            Initialize(Boot.LeaderboardManager.GetDataWins(), Boot.LeaderboardManager.GetCurrentUserDataWins());
        }


        private void OnClickKills(ButtonAdvanced btn)
        {
            ShowOrHideGroup(true, _groupsWin);
            ShowOrHideGroup(false, _groupsKills);

            Initialize(Boot.LeaderboardManager.GetDataKills(), Boot.LeaderboardManager.GetCurrentUserDataKills());
        }

        private void ShowOrHideGroup( bool isShow, Transform[] groups)
        {

            for (int i = 0; i < groups.Length; i++)
            {
                groups[i].gameObject.SetActive(isShow);
            }
        }

        public void OnEnable()
        {

            templateCurrentLine.Reset();
            if (Boot.AdsManager != null)
            {
                Boot.AdsManager.HideBanner();
            }
        }

        protected override void OnSpawn()
        {
            this.localization = Boot.Localization;
            this.localization.OnLanguageChanged += new Localization.LocalizationHandler(this.InitLocalization);

            this._buttonWins.OnClick += this.OnClickWins;

            this._buttonKills.OnClick += this.OnClickKills;
        }
        public void InitLocalization()
        {
            this.TextTitle.text = this.localization.Get("rating");
            this.TextTitleWinnersDis.text = this.localization.Get("rating");

            this.TextTitleKills.text = this.localization.Get("kills");
            this.TextTitleKillsDis.text = this.localization.Get("kills");
            this.TextTitleTops.text = this.localization.Get("ratings_get_to_top");
        }

        /// <summary>
        /// Removing itself first makes this a one-shot reply to the request made in Initialize();
        /// later PlayersStatistics events do not rebuild the list.
        /// </summary>
        private void OnPlayerStatistics(object sender, System.EventArgs e)
        {
            Boot.LeaderboardManager.PlayersStatistics -= OnPlayerStatistics;
            ShowOrHideGroup(true, _groupsWin);
            ShowOrHideGroup(false, _groupsKills);

            Initialize(Boot.LeaderboardManager.GetDataKills(), Boot.LeaderboardManager.GetCurrentUserDataKills());
        }

        public void Initialize(System.Collections.Generic.List<LeaderboardData> players, LeaderboardData current)
        {
            foreach (var cachedItem in cached)
            {
                Object.Destroy(cachedItem.gameObject);
            }

            cached.Clear();

            foreach (var item in top3)
            {
                item.gameObject.SetActive(false);
            }

            // Instantiate copies the source's active state, so the template is switched on while
            // cloning to get active clones, and hidden again once all rows exist.
            template.gameObject.SetActive(true);
            templateCurrentLine.gameObject.SetActive(true);


            foreach (var player in players)
            {
                // For example "2" fills top3[1], while "7" becomes a cloned row.
                int pos = 0;
                int.TryParse(player.position, out pos);
                if (pos <= 3)
                {
                    top3[pos - 1].SetData(player);
                    top3[pos - 1].gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = Object.Instantiate(template.gameObject);
                    LeaderboardItem item = go.GetComponent<LeaderboardItem>();
                    item.SetData(player);
                    // Passing false keeps the clone's local layout values rather than its world
                    // position.
                    item.transform.SetParent(parentForItems, false);
                    cached.Add(item);

                }

            }

            {
                // The current user's row reuses the templateCurrent item itself instead of a
                // clone, so it is overwritten on every rebuild.
                var itemCurrent = templateCurrent.gameObject.GetComponent<LeaderboardItem>();
                itemCurrent.SetData(current);
                templateCurrentLine.gameObject.SetActive(false);
                template.gameObject.SetActive(false);
                templateCurrent.gameObject.SetActive(true);

            }
        }

        /// <summary>
        /// Subscribing before sending the request means the reply cannot arrive unobserved.
        /// </summary>
        internal void Initialize()
        {
            Boot.LeaderboardManager.PlayersStatistics += OnPlayerStatistics;

            Boot.LeaderboardManager.QueryPlayersStatisticsWins(0);
        }
    }
}

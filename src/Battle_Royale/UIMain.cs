/*
 * Drives the main menu: it binds the nickname field, the radio counter, localized texts and two
 * special-offer popups, and switches which buttons show or respond in the skip, offline and
 * loading states. OnSpawn reads the profile from Boot.Data, validates nickname edits and sends the
 * final nick to Boot.PlayFabClient. When SetLoad(false) ends loading it calls StartAction, which
 * checks licence acceptance stored in PlayerPrefs, then after a delay shows the daily screen or,
 * if that does not open, the special offer, and attaches the popup button handlers. The public
 * properties expose the menu buttons to other code.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Battle_Royale
{
    public class UIMain : BaseUI
    {
        [Header("Music Control")]
        [SerializeField]
		GameObject Music;

        [Space(2)]
        [Header("Variables")]
        [SerializeField]
        private InputField inputNick;

        [SerializeField]
        private GameObject errorNick;

        [SerializeField]
        private ButtonAdvanced btnShop;

        [SerializeField]
        private ButtonAdvanced btnSettings;

        [SerializeField]
        private ButtonAdvanced btnPlay;

        [SerializeField]
        private ButtonAdvanced btnSkip;

        [SerializeField]
        private ButtonAdvanced btnUpgrade;

        [SerializeField]
        private ButtonAdvanced btnLeaderBoard;

        [SerializeField]
        private ButtonAdvanced btnAchievements;

        [SerializeField]
        private ButtonAdvanced btnDaily;


        [SerializeField]
        private GameObject offline;

        [SerializeField]
        private GameObject load;

        [SerializeField]
        private ButtonAdvanced btnBuyRadio;

        [SerializeField]
        public ButtonAdvanced btnRestorePurchasing;

        public Text radioCount;

        [Header("Localization")]
        [SerializeField]
        private Text btnPurchasingText;

        [SerializeField]
        private Text errorNickText;

        [SerializeField]
        private Text placeholder;

        [SerializeField]
        private Text btnPlayText;

        [SerializeField]
        private Text btnSkipText;

        [SerializeField]
        private Text offlineText;

        [SerializeField]
        private Text _version;


        [SerializeField]
        private Text specialOfferMessage;

        [SerializeField]
        private Text specialOfferStock;

        [SerializeField]
        private Text specialOfferBuyButtonText;

        [SerializeField]
        private Text specialOfferBuyOldPrice;

        [SerializeField]
        private Text specialOfferBuyNowPrice;

        [SerializeField]
        private Text specialOfferBuyMiniAds;

        [SerializeField]
        private Text specialOfferBuyAds;


        [Header("SpecialOffer")]
        [SerializeField]
        private GameObject popup;

        [SerializeField]
        private ButtonAdvanced buySpecialOffer;

        [SerializeField]
        private ButtonAdvanced skipSpecialOffer;

        [Header("SpecialOfferADS")]
        [SerializeField]
        private GameObject popupAds;

        [SerializeField]
        private ButtonAdvanced buySpecialOfferAds;
        

        [SerializeField]
        private ButtonAdvanced buyMiniSpecialOfferAds;

        [SerializeField]
        private ButtonAdvanced bgSkipSpecialOfferAds;

        [SerializeField]
        private ButtonAdvanced closeSpecialOfferAds;


        [SerializeField]
        private GameObject licenseAccept;

        private Profile profile;

        private Localization localization;

        /// <summary>
        /// Localization key of the nickname error currently shown; kept so InitLocalization can
        /// re-translate the visible error after a language change.
        /// </summary>
        private string _currentErrorLocCode = "nickLimit";

        /// <summary>
        /// Last nickname that passed validation (spaces removed, 3 to 12 characters); onEndEdit
        /// falls back to it when the final text is invalid.
        /// </summary>
        private string beforeNick;

        private AudioSource soundTrack;

        public ButtonAdvanced BtnPlay
        {
            get
            {
                return btnPlay;
            }
        }

        public ButtonAdvanced BtnSkip
        {
            get
            {
                return btnSkip;
            }
        }

        public ButtonAdvanced BtnShop
        {
            get
            {
                return btnShop;
            }
        }
        public ButtonAdvanced BtnSettings
        {
            get
            {
                return btnSettings;
            }
        }

        public ButtonAdvanced BtnUpgrade
        {
            get
            {
                return btnUpgrade;
            }
        }

        public ButtonAdvanced BtnBuyRadio
        {
            get
            {
                return btnBuyRadio;
            }
        }

        public ButtonAdvanced BtnRestorePurchasing
        {
            get
            {
                return btnRestorePurchasing;
            }
        }

        public ButtonAdvanced BtnLeaderBoard
        {
            get
            {
                return btnLeaderBoard;
            }
        }

		public ButtonAdvanced BtnAchievements
		{
			get
			{
				return btnAchievements;
			}
		}

        public ButtonAdvanced BtnDaily
        {
            get
            {
                return btnDaily;
            }
        }

        protected override void OnSpawn()
        {

            Debug.Log("[*&^%$#@!`] UIMain-> OnSpawn ....");
            SetRestorePurchasingButton();
            
            _version.text = "v" + Application.version;
            Boot.Data.OnRadiosChanged += OnRadios;
            this.profile = Boot.Data.Profile;
            // The field is filled before the listeners below are added, so loading the stored nick
            // does not run validation.
            this.inputNick.text = this.profile.nick;
            this.beforeNick = this.profile.nick;


            // Shows the current radio count immediately; the subscription above covers later
            // changes.
            OnRadios();
            this.inputNick.onValueChanged.AddListener(delegate (string val)
            {
                // Validation ignores spaces: "ab c" counts as 3 characters and passes, while "a b"
                // counts as 2 and shows the nickLimit error.
                val = val.Replace(" ", string.Empty);

                if (val.Length < 3 || val.Length > 12)
                {
                    this.errorNick.gameObject.SetActive(true);
                    this._currentErrorLocCode = "nickLimit";
                    this.errorNickText.text = this.localization.Get(this._currentErrorLocCode);
                    return;
                }

                this.errorNick.gameObject.SetActive(false);
                // Only valid values are remembered, so beforeNick keeps the last acceptable nick
                // while the user types invalid text.
                this.beforeNick = val;
            });

            this.inputNick.onEndEdit.AddListener(delegate (string val)
            {
                val = val.Replace(" ", string.Empty);

                if (val.Length < 3 || val.Length > 12)
                {
                    // Invalid final text reverts to the last valid nick; if that is empty after
                    // stripping spaces, the literal UNAMMED is stored instead.
                    string nick = this.beforeNick.Replace(" ", string.Empty);
                    if (nick == string.Empty)
                    {
                        nick = "UNAMMED";
                    }
                    this.profile.nick = nick;
                    this.inputNick.text = nick;
                }
                else
                {
                    // The stripped value replaces what was typed, so the field, the profile and
                    // the server all get the nick without spaces.
                    this.inputNick.text = val;
                    this.profile.nick = val;
                }


                 // Runs at the end of every edit, whether or not the nick changed.
                 Boot.PlayFabClient.SetNick(this.profile.nick);

            });

            this.localization = Boot.Localization;
            this.localization.OnLanguageChanged += new Localization.LocalizationHandler(this.InitLocalization);
            // The leaderboard button starts hidden; SetSkip(false) can show it again.
            btnLeaderBoard.gameObject.SetActive(false);

        }


        private void SetRestorePurchasingButton()
        {
            btnRestorePurchasing.gameObject.SetActive(false);
        }

        /// <summary>
        /// Until the licence is accepted this only shows the licence dialog and returns; its
        /// Accept records acceptance and calls StartAction again, which hooks up the offers.
        /// </summary>
        public void StartAction()
        {

            // Any stored value other than 1, including the default 0 when the key is missing,
            // counts as not accepted and stops here.
            if (PlayerPrefs.GetInt("LicenseAccept") != 1)
            {
                licenseAccept.gameObject.SetActive(true);
                return;
            }
           


        Debug.Log("Start Action");
            // After the delay the daily screen takes priority: when UIDaily.ShowOnStart returns
            // true, the special offer is not shown.
            Boot.WaitTime(3, new System.Action(delegate
            {
                if (Boot.Get<UIDaily>().ShowOnStart() == true) return;
                ShowSpecialOffer(true);
            }));


            // Both the background and the close button dismiss the ads offer, and both buy buttons
            // below run the same AdsAction.
            bgSkipSpecialOfferAds.OnClick += new ButtonHandler((btn) => {
                ShowSpecialOfferAds(false);
            });

            closeSpecialOfferAds.OnClick += new ButtonHandler((btn) => {
                ShowSpecialOfferAds(false);
            });


            buySpecialOfferAds.OnClick += new ButtonHandler((btn) => {
                AdsAction();
            });

            buyMiniSpecialOfferAds.OnClick += new ButtonHandler((btn) => {
                AdsAction();
            });


            skipSpecialOffer.OnClick += new ButtonHandler((btn) => {
                ShowSpecialOffer(false);
            });

            buySpecialOffer.OnClick += new ButtonHandler((btn) => {
                Boot.Purchaser.BuyProductID("com.zalrarel.battlegroundroyale.starter_pack");
            });



        }

       /// <summary>
       /// Shows the nickname_not_available error and records its key so a language change
       /// re-translates it.
       /// </summary>
       public void NameNotAvalible()
        {
            this.errorNick.gameObject.SetActive(true);
            this._currentErrorLocCode = "nickname_not_available";
            this.errorNickText.text = this.localization.Get(this._currentErrorLocCode);
        }

        public void ShowSpecialOffer(bool val = true)
        {
            Debug.Log("[*&^%$#@!`] |||||----ShowSpecialOffer val=" + val);

            // Prices are read from the purchaser each time the popup opens; GetFakePrice fills the
            // old-price text beside the current price.
            if (val == true)
            {
                specialOfferBuyButtonText.text = this.localization.Get("buy");
                specialOfferBuyNowPrice.text = Boot.Purchaser.GetPrice("com.zalrarel.battlegroundroyale.starter_pack");
                specialOfferBuyOldPrice.text = Boot.Purchaser.GetFakePrice("com.zalrarel.battlegroundroyale.starter_pack");
            }

            popup.SetActive(val);
        }

        public void ShowSpecialOfferAds(bool val)
        {

            // Texts are filled only when val is true; the mini-offer label appends a fixed 500 to
            // the localized reward caption.
            if (val == true)
            {
                specialOfferBuyAds.text = this.localization.Get("new_game_ads");
                specialOfferBuyMiniAds.text = this.localization.Get("btn_race_get_reward") + " 500";
            }

            popupAds.SetActive(false);
        }

        public void SetNick(string nick)
        {
            this.inputNick.text = nick;
        }
        public void InitLocalization()
        {
            this.errorNickText.text = this.localization.Get(this._currentErrorLocCode);
            this.placeholder.text = this.localization.Get("nickPlaceholder");
            this.btnPlayText.text = this.localization.Get("play");
            this.btnPurchasingText.text = this.localization.Get("restorePurchasing");
            this.btnSkipText.text = this.localization.Get("skip");
            this.offlineText.text = this.localization.Get("checkInternet");

            this.specialOfferMessage.text = this.localization.Get("specialOffer") + "\n" + this.localization.Get("benefit");
            this.specialOfferStock.text = this.localization.Get("stock");
        }

        public void SetSkip(bool val)
        {

            // Skip mode (val true) hides the menu controls and shows only the skip button; val
            // false reverses each of these switches.
            this.btnAchievements.gameObject.SetActive(!val);
            this.btnLeaderBoard.gameObject.SetActive(!val);
            this.btnBuyRadio.gameObject.SetActive(!val);

            // Once the Restored PlayerPrefs flag is non-zero, the restore button stays hidden in
            // both modes.
            if (PlayerPrefs.GetInt("Restored", 0) == 0)
            {
                btnRestorePurchasing.gameObject.SetActive(!val);
            }
            else
            {
                btnRestorePurchasing.gameObject.SetActive(false);
            }
            this.inputNick.gameObject.SetActive(!val);
            this.btnPlay.gameObject.SetActive(!val);
            this.btnShop.gameObject.SetActive(!val);
            this.btnUpgrade.gameObject.SetActive(!val);
            this.btnSettings.gameObject.SetActive(!val);
            this.btnSkip.gameObject.SetActive(val);
            this.btnDaily.gameObject.SetActive(!val);
        }

        public void SetOffline(bool val)
        {

            // Offline mode shows the notice and turns off the button components; the radio,
            // leaderboard and achievements buttons are not touched here.
            this.offline.SetActive(val);

            this.btnShop.enabled = !val;
            this.btnUpgrade.enabled = !val;
            this.btnPlay.enabled = !val;
            this.btnSkip.enabled = !val;
            this.btnSettings.enabled = !val;

            this.btnDaily.enabled = !val;
        }

        /// <summary>
        /// Same button switches as SetOffline, but with the load indicator; ending the load (false)
        /// is what calls StartAction.
        /// </summary>
        public void SetLoad(bool val)
        {
            this.btnShop.enabled = !val;
            this.btnUpgrade.enabled = !val;
            this.btnPlay.enabled = !val;
            this.btnSkip.enabled = !val;
            this.btnSettings.enabled = !val;

            this.btnDaily.enabled = !val;
            this.load.SetActive(val);

            if(val == false)
            {
                StartAction();
            }
        }

        private void AdsAction()
        {
           // Credits a fixed 500 on top of the profile's current money after opening an external
           // store page, closes the ads popup and sets the OfferAds flag to 1.
           Application.OpenURL("https://play.google.com/store/apps/details?id=ru.garveren.robotwarfare");
            Boot.Data.SetMoney((int)this.profile.money + 500);
            Boot.Get<UIMain>().ShowSpecialOfferAds(false);
            PlayerPrefs.SetInt("OfferAds",1);
        }

        private void OnRadios()
        {
            // Subscribed to OnRadiosChanged in OnSpawn, so the label follows every reported
            // change.
            this.radioCount.text = this.profile.radios.ToString();
        }

        public void OnEnable()
        {
        }
    }
}

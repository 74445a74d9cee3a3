/*
 * Builds every UI panel as a child of this transform and decides which of them are visible from
 * three state fields plus a paused flag. Each Set* method writes mainState, menuState and
 * gameState and then calls UpdateState, which recomputes every managed panel's enabled flag from
 * those values. A few panels (game modes, sniper aim, daily, stats) are toggled directly instead.
 * Init must run first, because the panel fields stay null until it creates them, and it ends in
 * the Black state. Button handlers wired in Init and the Escape key in Update turn input into
 * these transitions, and UpdateBack defines the back-navigation tree. Results of rewarded videos
 * come back through handleReward, which runs the successAction or failAction that ShowRadioAds
 * stored.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class UIRoot : BaseObj
    {
        /// <summary>
        /// Every panel reference below is assigned only in Init.
        /// </summary>
        private Canvas canvas;
        UIRotate rotate;
        UIStick stick;
        UIMain main;
        UISkins skins;
        UIEmodji emodjis;

        UIMenuMoney menuMoney;
        UIMenuBack menuBack;

        UIIndicators indicators;
        UIMatch match;
        UIPlayer player;
        UIEquipment equipment;
        UIBattle battle;
        UIPause pause;
        UIMessageBox messageBox;
        UIMessageConfirmBuy messageConfirmBuy;
        UIFreeCashMessage messageFreeCash;
        UIDefeat defeat;
        UIVictory victory;
        UIReady ready;
        UIStats stats;
        UIBlack black;

        UIShop shop;
        UICashShop cashShop;
        UIRadio radioShop;
        UISettings settings;
        UIDamageDirection damageDirection;

        UIUpgradeWeapons upgradeWeapons;
        UILeaderboard leaderBoard;
        UIMenuHack _menuHack;
        UISniperAim _sniperAim;
        UIGameModes _gameModes;

        UIAchievementMenu achievements;

        UIOperationLoader _operationLoader;

        UIDaily _daily;

        /// <summary>
        /// Current menu screen. Every game-phase setter and SetBlack reset it to Unknown, and Scene
        /// covers the lobby scene that plays between choosing a mode and the match starting.
        /// </summary>
        private enum MenuState
        {
            Unknown,
            Main,
            Skins,
            Slots,
            Scene,
            Shop,
            CashShop,
            Settings,
            Radio,
            UpgardeWeapons,
            Leadeboard,
            Achievements,
            GameMode,
            Emodji
        }
        /// <summary>
        /// Changed by the pause and unpause buttons and by Escape; UpdateState combines it with
        /// mainState to hide the rotate and stick controls while paused.
        /// </summary>
        bool paused;
        MainState mainState;
        MenuState menuState;
        GameState gameState;

        bool inited;

        /// <summary>
        /// Read-only accessors for the panels; before Init they return null.
        /// </summary>
        public UIRotate Rotate { get { return rotate; } }
        public UIStick Stick { get { return stick; } }
        public UIIndicators Indicators { get { return indicators; } }
        public UIMatch Match { get { return match; } }
        public UIPlayer Player { get { return player; } }
        public UIEquipment Equipment { get { return equipment; } }
        public UIBattle Battle { get { return battle; } }
        public UIDefeat Defeat { get { return defeat; } }
        public UIVictory Victory { get { return victory; } }
        public UIReady Ready { get { return ready; } }
        public UIStats Stats { get { return stats; } }
        public UISkins Skins { get { return skins; } }

        public UIEmodji Emodji { get { return emodjis; } }
        public UIPause Pause { get { return pause; } }
        public UIMessageBox MessageBox { get { return messageBox; } }
        public UIMessageConfirmBuy MessageConfirmBuy { get { return messageConfirmBuy; } }
        public UIFreeCashMessage MessageFreeCash { get { return messageFreeCash; } }
        public UIDamageDirection DamageDirection { get { return damageDirection; } }
        public UIMenuHack MenuHack { get { return _menuHack; } }
        public UIGameModes GameModes { get { return _gameModes; } }

        public UISniperAim SniperAim { get { return _sniperAim; } }
        public UIOperationLoader OperationLoader { get { return _operationLoader; } }
        public bool Paused { get { return paused; } }


        public Canvas Canvas
        {
            get { return canvas; }
        }


        /// <summary>
        /// Camera mode saved by ShowShiperAim before it forces first person, so HideShiperAim can
        /// restore it.
        /// </summary>
        bool _isFirstPerson;

        public enum MainState
        {
            Unknown,
            Black,
            Menu,
            Game,
            Lobby
        }

        /// <summary>
        /// Match phase. UpdateState maps it to the battle panel's sub-modes, and it is Unknown in
        /// every menu and black state.
        /// </summary>
        public enum GameState
        {
            Unknown,
            Wait,
            Chopper,
            Drop,
            Parachute,
            Battle,
            Car,
            Observer
        }

        public MainState GetMainState
        {
            get { return mainState; }
        }

        public GameState GetGameState
        {
            get { return gameState; }
        }

        #region Functions

        /// <summary>
        /// worldPositionStays is false, so the child keeps its local position and scale under the
        /// canvas instead of its world pose.
        /// </summary>
        public void AssignParent(Transform obj)
        {
            obj.SetParent(transform, false);
        }

        /// <summary>
        /// Creates all panels, wires their buttons to the state setters and ends with SetBlack.
        /// UpdateState dereferences every panel, so each must exist before that first call, which
        /// is why menuBack is created before SetBlack; calling any setter before Init would throw.
        /// </summary>
        public void Init()
        {
            canvas = GetComponent<Canvas>();

            menuMoney = Boot.Create<UIMenuMoney>(transform);
            rotate = Boot.Create<UIRotate>(transform);
            stick = Boot.Create<UIStick>(transform);
            main = Boot.Create<UIMain>(transform);
            shop = Boot.Create<UIShop>(transform);
            cashShop = Boot.Create<UICashShop>(transform);
            skins = Boot.Create<UISkins>(transform);
            emodjis = Boot.Create<UIEmodji>(transform);
            radioShop = Boot.Create<UIRadio>(transform);
            settings = Boot.Create<UISettings>(transform);
            _sniperAim = Boot.Create<UISniperAim>(transform);
            // Sniper aim starts hidden; UpdateState reads its activeSelf to decide the reticle.
            _sniperAim.gameObject.SetActive(false);




            indicators = Boot.Create<UIIndicators>(transform);
            Boot.PreSpawn<UIGetIn>(null);
            player = Boot.Create<UIPlayer>(transform);
            equipment = Boot.Create<UIEquipment>(transform);
            battle = Boot.Create<UIBattle>(transform);
            match = Boot.Create<UIMatch>(transform);
            pause = Boot.Create<UIPause>(transform);
            defeat = Boot.Create<UIDefeat>(transform);
            victory = Boot.Create<UIVictory>(transform);
            ready = Boot.Create<UIReady>(transform);
            stats = Boot.Create<UIStats>(transform);
            _operationLoader = Boot.Create<UIOperationLoader>(transform);
            _daily = Boot.Create<UIDaily>(transform);
            // Stats is not driven by UpdateState, so it stays hidden until something shows it
            // directly.
            stats.gameObject.SetActive(false);
            black = Boot.Create<UIBlack>(transform);



            upgradeWeapons = Boot.Create<UIUpgradeWeapons>(transform);
            leaderBoard = Boot.Create<UILeaderboard>(transform);
            _menuHack = Boot.Create<UIMenuHack>(transform);
            _menuHack.gameObject.SetActive(false);
            _gameModes = Boot.Create<UIGameModes>(transform);
            // The game-modes panel is not driven by UpdateState either; OnBtnPlay activates it and
            // PlayGame or the back path deactivates it.
            _gameModes.gameObject.SetActive(false);

            // Each mode button creates its GameMode on Boot and then goes through the same
            // PlayGame path.
            _gameModes.BtnBattleGround.OnClick += BtnBattleGroundClick;
            _gameModes.BtnSquad.OnClick += BtnSquadClick;

            _gameModes.BtnZombies.OnClick += BtnZombiesClick;


            achievements = Boot.Create<UIAchievementMenu>(transform);


            paused = false;
            messageConfirmBuy = Boot.Create<UIMessageConfirmBuy>(transform);
            messageFreeCash = Boot.Create<UIFreeCashMessage>(transform);
            messageBox = Boot.Create<UIMessageBox>(transform);
            damageDirection = Boot.Create<UIDamageDirection>(transform);

            main.BtnPlay.OnClick += OnBtnPlay;
            main.BtnSkip.OnClick += OnBtnSkip;
            main.BtnShop.OnClick += OnBtnShop;
            main.BtnSettings.OnClick += OnBtnSettings;
            main.BtnUpgrade.OnClick += OnBtnUpgrade;
            main.BtnBuyRadio.OnClick += (ButtonAdvanced) => SetMenuRadio();

            
            // Restore triggers the purchaser's restore, records "Restored" as 1 in PlayerPrefs and
            // hides the button.
            main.BtnRestorePurchasing.OnClick += (ButtonAdvanced) => 
            {
                Boot.Purchaser.RestorePurchases();
                PlayerPrefs.SetInt("Restored", 1);
                main.btnRestorePurchasing.gameObject.SetActive(false);
            };
          
            main.BtnLeaderBoard.OnClick += OnOnBtnLeaderboard;
            main.BtnAchievements.OnClick += OnBtnAchievements;
            main.BtnDaily.OnClick += OnBtnDaily;
            shop.BtnUpgrade.OnClick += OnBtnUpgrade;
            shop.BtnCashShop.OnClick += OnBtnCashShop;
            shop.BtnSkins.OnClick += OnBtnSkins;
            shop.BtnEmodjis.OnClick += OnBtnEmodjis;
            shop.BtnSlots.OnClick += OnBtnSlots;
            shop.BtnBuyRadio.OnClick += (ButtonAdvanced) => SetMenuRadio();
            radioShop.BtnNo.OnClick += (ButtonAdvanced) => SetMenuMain();
            // If an ad is ready the video starts at once; otherwise the operation loader retries
            // with nextTryTime 1 until AdsManager.IsReady is true and then calls ShowRadioAds. The
            // local named settings shadows the settings panel field inside this lambda.
            radioShop.BtnYes.OnClick += (ButtonAdvanced) =>
            {
                if (Boot.AdsManager.IsReady()){
                        ShowRadioAds();
                }
                else
                {
                    UIOperationLoader.UIOperationLoaderSettings settings = new UIOperationLoader.UIOperationLoaderSettings();
                    settings.nextTryActionCondition = () => { return Boot.AdsManager.IsReady(); };
                    settings.succesAction = () =>
                    {
                        ShowRadioAds();
                    };
                    settings.nextTryTime = 1;
                    var loader = Boot.UIRoot.OperationLoader;
                    loader.StartTrier(settings);
                }
            };
            // During a match the radio button only asks Boot.Game to spawn a radio.
            battle.BtnRadio.OnClick += (ButtonAdvanced) => { Boot.Game.RadioSpawn(); };
            pause.BtnPause.OnClick += OnBtnPause;
            pause.BtnUnpause.OnClick += OnBtnUnpause;
            pause.BtnQuit.OnClick += OnBtnQuit;

            menuMoney.ButtonOpenShop.OnClick += OnClickOpenShop;
            menuMoney.ButtonShop.OnClick += OnBtnShop;

            // Picking a skin or an emodji goes through the Back path, so UpdateBack's Skins and
            // Emodji cases run their selection calls and return to the shop.
            skins.OnSkinSelected += () => OnBtnBack(null);

            emodjis.OnEmodjiSelected += () => OnBtnBack(null);

            menuBack = Boot.Create<UIMenuBack>(transform);
            menuBack.BtnBack.OnClick += OnBtnBack;

            // First UpdateState run; with banner_flag still 0 it cannot request an interstitial
            // here.
            SetBlack();

            inited = true;
        }

        /// <summary>
        /// Static, so it survives across UIRoot instances. It stays 0 until the first SetMenuMain
        /// and afterwards allows UpdateState to request an interstitial outside matches.
        /// </summary>
        static int banner_flag = 0;

        #region Rewards
        /// <summary>
        /// Stores the outcome handlers before the static Java call, because the result arrives
        /// later through handleReward, which runs whichever pair is stored. On success the radio is
        /// granted and the main menu shown; on failure only the main menu is shown. A second call
        /// replaces the earlier pair.
        /// </summary>
        private void ShowRadioAds()
        {
            successAction = new Action(() => { Boot.Game.TakeRadio(); SetMenuMain(); });
            failAction = new Action(() => { SetMenuMain(); });
            // The using block disposes the AndroidJavaClass handle right after the static call.
            using (AndroidJavaClass jo = new AndroidJavaClass("org.roid.sharp.ILBridge"))
            {
                jo.CallStatic("mediaLoadVideo");
            }
        }
        #endregion

        private void OnClickOpenShop(ButtonAdvanced btn)
        {
            SetMenuCashShop();
        }

        /// <summary>
        /// true forces the main menu before telling the main panel; false leaves the current state
        /// as it is.
        /// </summary>
        public void SetOffline(bool val)
        {
            if (val) SetMenuMain();
            main.SetOffline(val);
        }

        /// <summary>
        /// Clears menu and game state as well; hints only shows them, and BlackHideGints is the
        /// separate way to hide them.
        /// </summary>
        public void SetBlack(bool hints = false)
        {
            mainState = MainState.Black;
            menuState = MenuState.Unknown;
            gameState = GameState.Unknown;
            if (hints) black.ShowHint();
            UpdateState();
        }

        public void BlackHideGints()
        {
            black.HideHints();
        }

        public void SetMenuMain()
        {
            // The check runs before menuState is overwritten, so the map skin is refreshed only
            // when leaving Skins straight for the main menu. UpdateBack goes Skins to Shop, so
            // that path does not reach it.
            if (menuState == MenuState.Skins) Boot.MapMenu.UpdateSkin(Boot.Data.Profile.skin);
            mainState = MainState.Menu;
            menuState = MenuState.Main;
            gameState = GameState.Unknown;
            UpdateState();

            // UpdateState has already run above, so the first main menu never rolls for an
            // interstitial; only later transitions can.
            if (banner_flag == 0)
            {
                banner_flag = 1;
            }
        }

        public void SetUpgradeWeapons()
        {
            mainState = MainState.Menu;
            menuState = MenuState.UpgardeWeapons;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetLeaderBoard()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Leadeboard;
            gameState = GameState.Unknown;
            UpdateState();
            // Messages are requested after UpdateState has enabled and initialized the leaderboard
            // panel.
            Boot.Data.GetMessages();
        }

        public void SetAchievemnets()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Achievements;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuShop()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Shop;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuCashShop()
        {
            mainState = MainState.Menu;
            menuState = MenuState.CashShop;
            gameState = GameState.Unknown;
            UpdateState();
        }

        /// <summary>
        /// The current person mode must be saved before SetFirstPerson; in the other order the
        /// saved value would always be first person. No UpdateState runs here, so the reticle
        /// follows the sniper aim only on the next transition.
        /// </summary>
        public void ShowShiperAim()
        {
            _sniperAim.Activate();
            battle.SetModeSniper(true);
            _isFirstPerson = Boot.NetGame.SelfPlayer.IsFirstPersonMode;
            Boot.NetGame.SelfPlayer.SetFirstPerson();
        }

        /// <summary>
        /// Does nothing while the aim is hidden, so repeated calls cannot restore a stale mode;
        /// with isCar true the saved person mode is not restored.
        /// </summary>
        public void HideShiperAim(bool isCar = false)
        {
            if (_sniperAim.gameObject.activeSelf)
            {
                _sniperAim.Deactivate();
                battle.SetModeSniper(false);
                if (!isCar)
                {
                    Boot.NetGame.SelfPlayer.SetPerson(_isFirstPerson);
                }
            }
        }

        public void SetMenuSettings()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Settings;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuSkins()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Skins;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuEmodji()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Emodji;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuSlosts()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Slots;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuRadio()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Radio;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuScene()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Scene;
            gameState = GameState.Unknown;
            UpdateState();
        }

        /// <summary>
        /// Game-phase setters clear menuState, so every menu panel hides and Escape falls into its
        /// Unknown branch.
        /// </summary>
        public void SetWait()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Wait;
            UpdateState();
        }

        public void SetChopper()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Chopper;
            UpdateState();
        }

        public void SetDrop()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Drop;
            UpdateState();
        }

        public void SetParachute()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Parachute;
            UpdateState();
        }

        public void SetBattle()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Battle;
            UpdateState();
        }

        public void SetCar()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Car;
            UpdateState();
        }

        public void SetObserver()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Observer;
            UpdateState();
        }

        void SetPaused()
        {
            paused = true;
            UpdateState();
        }

        void SetUnpaused()
        {
            paused = false;
            UpdateState();
        }

        /// <summary>
        /// Only the flag changes; UpdateState then hides rotate and stick and passes the flag to
        /// pause.SetPaused.
        /// </summary>
        void OnBtnPause(ButtonAdvanced btn)
        {
            paused = true;
            UpdateState();
        }

        void OnBtnUnpause(ButtonAdvanced btn)
        {
            paused = false;
            UpdateState();
        }

        /// <summary>
        /// Asks for confirmation with no cancel action; on confirm the game is unpaused first and
        /// then left.
        /// </summary>
        void OnBtnQuit(ButtonAdvanced btn)
        {
            messageBox.ShowQuestion(
                Boot.Localization.Get("quitMessage"),
                string.Empty,
                () =>
                {
                    OnBtnUnpause(null);
                    LeaveGame();
                },
                null
            );
        }

        /// <summary>
        /// Fog is turned off in every case. On a map whose name contains "Map_Lobby" nothing else
        /// happens. Otherwise, including when Boot.Map is null, the black screen is set at once,
        /// and Leave and SetMenuMain run 10 frames later.
        /// </summary>
        public void LeaveGame()
        {
            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
            if (Boot.Map == null || !Boot.Map.name.Contains("Map_Lobby"))
            {
                Boot.UIRoot.SetBlack();
                Boot.WaitFrames(10, () =>
                {
                    Boot.NetGame.Leave();
                    Debug.Log("[*&^%$#@!`] UIRoot->LeaveGame: tryinnnnnnnnnnnnnnnng SetMenuMain");

                    Boot.UIRoot.SetMenuMain();
                });
            }
        }

        void OnBtnSkins(ButtonAdvanced btn)
        {
            SetMenuSkins();
        }

        /// <summary>
        /// OnUpdateInShow is called after SetMenuEmodji, once the panel is enabled.
        /// </summary>
        void OnBtnEmodjis(ButtonAdvanced btn)
        {
            SetMenuEmodji();
            emodjis.OnUpdateInShow();
        }

        void OnBtnSlots(ButtonAdvanced btn)
        {
            SetMenuSlosts();
        }

        void OnBtnShop(ButtonAdvanced btn)
        {
            SetMenuShop();
        }

        void OnBtnOpenRace(ButtonAdvanced btn)
        {
        }


        void OnBtnCashShop(ButtonAdvanced btn)
        {
            SetMenuCashShop();
        }

        void OnBtnSettings(ButtonAdvanced btn)
        {
            SetMenuSettings();
        }

        void OnBtnRadioShop(ButtonAdvanced btn)
        {
            SetMenuSettings();
        }

        void OnBtnUpgrade(ButtonAdvanced btn)
        {
            SetUpgradeWeapons();
        }

        void OnOnBtnLeaderboard(ButtonAdvanced btn)
        {
            SetLeaderBoard();
        }

        void OnBtnAchievements(ButtonAdvanced btn)
        {
            SetAchievemnets();
        }

        /// <summary>
        /// The daily panel has no menu state; Update checks its activeSelf to decide whether Escape
        /// quits.
        /// </summary>
        void OnBtnDaily(ButtonAdvanced btn)
        {
            _daily.SetEnabled(true);
        }

        void OnBtnBack(ButtonAdvanced btn)
        {
            UpdateBack();
        }

        /// <summary>
        /// Dialogs are closed first in every case. The state then moves to its parent: Skins,
        /// Slots, CashShop and Emodji go to Shop; Shop, Settings, Radio, UpgardeWeapons,
        /// Leadeboard, Achievements and GameMode go to Main; Main, Scene and Unknown stay put. For
        /// example, two Back presses take Skins to Shop and then to Main.
        /// </summary>
        void UpdateBack()
        {
            messageBox.Close();
            messageConfirmBuy.Close();
            switch (menuState)
            {
                case MenuState.Skins:
                    skins.SelectedSkin();
                    SetMenuShop();
                    break;
                case MenuState.Slots:
                    SetMenuShop();
                    break;
                case MenuState.Scene:
                    break;
                case MenuState.Shop:
                    SetMenuMain();
                    break;
                case MenuState.CashShop:
                    SetMenuShop();
                    break;
                case MenuState.Settings:
                    SetMenuMain();
                    break;
                case MenuState.Radio:
                    SetMenuMain();
                    break;
                case MenuState.UpgardeWeapons:
                    SetMenuMain();
                    break;
                case MenuState.Leadeboard:
                    SetMenuMain();
                    break;
                case MenuState.Achievements:
                    SetMenuMain();
                    break;
                case MenuState.GameMode:
                    // GameMode is entered in OnBtnPlay without UpdateState and its panel is
                    // activated directly, so it has to be deactivated here.
                    _gameModes.Deactivate();
                    SetMenuMain();
                    break;
                case MenuState.Emodji:
                    SetMenuShop();
                    // Runs after the shop state is set, so the map sees the selected emodji once
                    // the shop is current.
                    Boot.MapMenu.SelectedEmodji();
                    break;

            }
        }


        void BtnBattleGroundClick(ButtonAdvanced btn)
        {
            Boot.CreateGameMode(GameMode.PlayAlone);
            Debug.Log("[*&^%$#@!] UIRoot -> BtnBattleGroundClick ************** Try PlayGame *******************\n");
            PlayGame();
        }

        void BtnSquadClick(ButtonAdvanced btn)
        {
            Boot.CreateGameMode(GameMode.Group);
            PlayGame();
        }

        void BtnZombiesClick(ButtonAdvanced btn)
        {
            Boot.CreateGameMode(GameMode.Zombies);
            PlayGame();
        }

        /// <summary>
        /// Hides the banner if AdsManager exists, hides back and game modes, switches to Scene and
        /// starts a random lobby scene whose completion callback starts the net game. If MapMenu is
        /// not a MapLobby, map is null and the call throws; exceptions are only logged, leaving the
        /// Scene state in place.
        /// </summary>
        void PlayGame()
        {
            Debug.Log("[*&^%$#@!] UIRoot -> PlayGame ************** \n");

            try
            {
                if (Boot.AdsManager != null)
                {
                    Boot.AdsManager.HideBanner();
                }

                menuBack.SetEnabled(false);
                _gameModes.Deactivate();
                MapLobby map = Boot.MapMenu as MapLobby;
                Boot.UIRoot.SetMenuScene();
                map.StartRandomScene(() =>
                {
                    Debug.Log("[*&^%$#@!] UIRoot -> PlayGame ^^^^^^^^^^^ NetGame.StartGame ************** \n");

                    Boot.NetGame.StartGame();
                });
            }
            catch (Exception ex)
            {
                Debug.LogError("## " + ex.Message);
            }
        }

        /// <summary>
        /// Sets GameMode without UpdateState, so the main panel stays enabled under the game-modes
        /// panel; back and the panel are enabled directly.
        /// </summary>
        void OnBtnPlay(ButtonAdvanced btn)
        {
            menuState = MenuState.GameMode;
            _gameModes.Activate();
            menuBack.SetEnabled(true);
        }

        /// <summary>
        /// Debounce time for the skip button; starting at 0 means a press in the first 0.5 s of
        /// game time is ignored.
        /// </summary>
        float timeLastSkip;
        void OnBtnSkip(ButtonAdvanced btn)
        {
            // The timestamp updates on every press, ignored or not. For presses at 1.0, 1.3 and
            // 1.9 s, 1.0 starts the game, 1.3 is ignored (0.3 s gap) and 1.9 starts it again (0.6
            // s gap).
            if (Time.time - timeLastSkip > 0.5f)
            {
                Boot.NetGame.StartGame();
            }
            timeLastSkip = Time.time;
        }

        /// <summary>
        /// Recomputes every managed panel from the current state with no memory of the previous
        /// one, so calling it again with the same state gives the same result.
        /// </summary>
        void UpdateState()
        {
            // Random.Range with ints excludes 10, so values 0 to 9 come out and two of them pass:
            // a 20% chance on each non-game transition once banner_flag is set.
            if (banner_flag != 0 && mainState != MainState.Game && UnityEngine.Random.Range(0, 10) < 2)
            {
                using (AndroidJavaClass jo = new AndroidJavaClass("org.roid.sharp.ILBridge"))
                {
                    jo.CallStatic("mediaLoadInter");
                }
            }
            Debug.Log("[*&^%$#@!`] UIRoot->UpdateState: mainState=" + mainState.ToString() + ", "
            + "menuState=" + menuState.ToString());
            rotate.SetEnabled(mainState == MainState.Game && !paused);
            stick.SetEnabled(mainState == MainState.Game && !paused);
            // The main panel also stays up during Scene, where SetSkip shows the skip button.
            main.SetEnabled((mainState == MainState.Menu && menuState == MenuState.Main) || menuState == MenuState.Scene);

            main.SetSkip(mainState == MainState.Menu && menuState == MenuState.Scene);

            shop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Shop);

            skins.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Skins);

            emodjis.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Emodji);

            // The money bar shows on every menu screen except Scene; back shows everywhere except
            // Main and Scene.
            menuMoney.SetEnabled(mainState == MainState.Menu && menuState != MenuState.Scene);
            menuBack.SetEnabled(mainState == MainState.Menu && menuState != MenuState.Main && menuState != MenuState.Scene);

            indicators.SetEnabled(mainState == MainState.Game);
            match.SetEnabled(mainState == MainState.Game);
            // The player panel hides while observing.
            player.SetEnabled(mainState == MainState.Game && gameState != GameState.Observer);

            // The zombie check is null-guarded step by step, so it stays false with no self player
            // or character; equipment then shows only in Battle.
            bool isZombi = false;
            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null)
            {
                isZombi = Boot.NetGame.SelfPlayer.Character.IsZombi;
            }
            equipment.SetEnabled(mainState == MainState.Game && gameState == GameState.Battle && !isZombi);
            // Damage direction checks only gameState, which is Unknown outside matches because
            // every non-game setter resets it.
            damageDirection.SetEnabled(gameState == GameState.Battle);
            battle.SetEnabled(mainState == MainState.Game);
            battle.SetBattle(gameState == GameState.Battle);
            battle.SetParachute(gameState == GameState.Parachute);
            battle.SetCar(gameState == GameState.Car);
            battle.SetEmodji(gameState == GameState.Wait || gameState == GameState.Battle);

            // In a vehicle the vehicle decides the reticle. On foot it shows only in Battle while
            // the sniper aim is hidden. Without a self player or character it stays false.
            bool reticleValue = false;

            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
            {
                reticleValue = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.IsShowReticle;
            }
            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.ActiveVehicle == null)
            {
                reticleValue = (gameState == GameState.Battle) && !_sniperAim.gameObject.activeSelf;
            }
            battle.ShowReticle(reticleValue);

            pause.SetEnabled(mainState == MainState.Game);
            pause.SetPaused(paused);

            shop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Shop);
            cashShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.CashShop);

            black.SetEnabled(mainState == MainState.Black);

            settings.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Settings);
            radioShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Radio);

            upgradeWeapons.SetEnabled(mainState == MainState.Menu && menuState == MenuState.UpgardeWeapons);

            var leaderBoardEnabled = (mainState == MainState.Menu && menuState == MenuState.Leadeboard);
            leaderBoard.SetEnabled(leaderBoardEnabled);

            achievements.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Achievements);

            // Initialize runs on every UpdateState while the leaderboard is current, not only when
            // it is entered.
            if (leaderBoardEnabled)
            {
                leaderBoard.Initialize();
            }

            // Quality is re-evaluated after every transition when a QualityManager exists.
            if (Boot.QualityManager != null)
            {
                Boot.QualityManager.UpdateQuality();
            }
        }


        void Update()
        {
            // Escape calls Boot.androidQuit from the main menu or from an unpaused match, acts as
            // Skip during Scene, and otherwise goes back. A paused match has menuState Unknown, so
            // there Escape unpauses instead of quitting.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // The daily panel has no menu state of its own: the Escape that closes it does not quit.
                if ((menuState == MenuState.Main && !_daily.gameObject.activeSelf) || (!paused && mainState == MainState.Game))
                    Boot.androidQuit();
                else if (menuState == MenuState.Scene)
                    OnBtnSkip(null);
                else if (menuState == MenuState.Unknown)
                {
                    // In Black or Game state, Escape unpauses; the pause button stays visible in a match.
                    paused = false;
                    // No UpdateBack case matches Unknown, so here it only closes the open dialogs.
                    UpdateBack();
                    UpdateState();
                    pause.SetEnabled(mainState == MainState.Game);
                    pause.SetPaused(false);
                }
                else
                {
                    // The setter called by UpdateBack already runs UpdateState; the second call
                    // keeps the panels consistent in the cases that change no state.
                    UpdateBack();
                    UpdateState();
                }
            }

        }

        #endregion

        /// <summary>
        /// Set by ShowRadioAds and run by handleReward. They are not cleared after use, so a
        /// repeated result runs the same pair again.
        /// </summary>
        public System.Action successAction;
        public System.Action failAction;

        /// <summary>
        /// A null action is logged as an error instead of throwing.
        /// </summary>
        public void doAction(System.Action action)
        {
            if (action != null) action();
            else Debug.LogError("[*&^%$#@!`] Fucking action is NULL @" + this.name);
        }

        // --------------- [ CALLBACKS ] ---------------

        public void handleReward(string isSuccess)
        {
            // Only the exact, case-sensitive string "true" counts as success; any other value,
            // "True" included, runs failAction, and a null argument throws on Equals.
            if (isSuccess.Equals("true"))
            {
                Debug.Log("[*&^%$#@!`] UIRoot->handleReward for radio success");
                doAction(successAction);
            }
            else
            {
                Debug.Log("[*&^%$#@!`] UIRoot->handleReward for radio fail");
                doAction(failAction);
            }
        }
    }
}

/*
 * Bootstraps the game from the start scene and then serves as a process-wide hub. A single
 * persistent instance creates the core services in a fixed order in Start and exposes them through
 * static accessors, most of which return null before that instance exists. Named singletons are
 * loaded from Resources, or built empty when no asset exists, and are tracked in a type-and-name
 * table. Pooled objects go through TypedPool or GameObjectPool instances that are created lazily
 * under this object and must be filled by PreSpawn before any Spawn. Map loading unloads the
 * current map, switches scene, checks the new scene's root objects and hands the map to a callback
 * after calling its Load.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Battle_Royale
{
	public class Boot : MonoBehaviour
	{
		#region Declarations

		/// <summary>
		/// Starts true and turns false only when an instance registers itself in the start scene,
		/// so Ok and NotOk report whether bootstrapping has run.
		/// </summary>
		private static bool _notOk = true;

		/// <summary>
		/// Assigned once in Start on the start scene. The static wrappers below dereference it
		/// directly, so calling them before then throws, while the accessors that test Instance
		/// first return null instead.
		/// </summary>
		public static Boot Instance;

		/// <summary>
		/// Inspector value; Start copies it into the static _starter, which outlives scene loads.
		/// </summary>
		[SerializeField] private StartDesc starter;
		/// <summary>
		/// Survives the reload to the start scene: a Boot in another scene stores its own StartDesc
		/// here first, and the start-scene Boot keeps that value rather than its own.
		/// </summary>
		private static StartDesc _starter;

		private BaseMap map;

		private MapMenu mapMenu;
		private MapBattle mapBattle;

		private Data mainData;
		private UnityCamera camMain;

		/// <summary>
		/// Named singletons per type and then per name; the name defaults to the type name and is
		/// also the Resources path that gets loaded.
		/// </summary>
		private Dictionary<Type, Dictionary<string, ObjLink>> objects = new Dictionary<Type, Dictionary<string, ObjLink>>();

		/// <summary>
		/// Typed pools per component type and then per name; entries are added lazily by GetPool,
		/// so an entry can exist before it is Ready.
		/// </summary>
		private Dictionary<Type, Dictionary<string, TypedPool>> typedPools = new Dictionary<Type, Dictionary<string, TypedPool>>();

		/// <summary>
		/// Keyed by GameObject name alone, so Despawn and CanDespawn find the pool only if the
		/// instance still carries the pool's key as its name.
		/// </summary>
		private Dictionary<string, GameObjectPool> goPools = new Dictionary<string, GameObjectPool>();

		private ICameraConfig _camCharConfig;
		private ICameraConfig _camHeliConfig;
		private ICameraConfig _camCarConfig;
		private ICameraConfig _camTankConfig;
		private ICameraConfig _camTrooperCarConfig;
		private ICameraConfig _camFPConfig;
		private CameraOrbit _commonCamera;

		private UIRoot uiRoot;

		private NetGame netGame;

		private Game game;

		private Analytics analytics;

		private Localization localization;

		private QualityManager qualityManager;

		private PlayFabClient playFabClient;

		private ILeaderboardManager leaderboardManager;

		private Purchaser purchaser;

		private AchievementsController achievements;

		private IAdsManager _adsManager;
		private IBrakerManager _brakeManager;
		private IGameModeHandler _gameModeHandler;
		private IGroupIDCreator _idCreator;
		private IVibrator _vibrator;
		private IMapsConfig _mapsConfig;
		#endregion

		#region Public

		/// <summary>
		/// Throws UnityException unless Create ran earlier with the same type and the same resolved
		/// name.
		/// </summary>
		public static T Get<T>(string name = null)
			where T : BaseObj
		{
			return Instance.GetImpl<T>(name);
		}

		// Create New And Load
		public static T Create<T>()
			where T : BaseObj
		{
			// Each Create overload throws if that type and name is already loaded; a null parent
			// places the object under Boot.
			return Instance.CreateImpl<T>(null, null);
		}
		public static T Create<T>(string name)
			where T : BaseObj
		{
			return Instance.CreateImpl<T>(null, name);
		}
		public static T Create<T>(Transform parent)
			where T : BaseObj
		{
			return Instance.CreateImpl<T>(parent, null);
		}
		public static T Create<T>(Transform parent, string name)
			where T : BaseObj
		{
			return Instance.CreateImpl<T>(parent, name);
		}

		/// <summary>
		/// Must run exactly once per type and name before Spawn; a second call throws because the
		/// pool is already Ready.
		/// </summary>
		public static void PreSpawn<T>(string name = null)
			where T : BaseObj
		{
			Instance.PreSpawnImpl<T>(name);
		}

		/// <summary>
		/// Spawn overloads throw when PreSpawn has not loaded the matching pool.
		/// </summary>
		public static T Spawn<T>()
			where T : BaseObj
		{
			return Instance.SpawnImpl<T>((Transform)null, null);
		}
		public static T Spawn<T>(string name)
			where T : BaseObj
		{
			return Instance.SpawnImpl<T>((Transform)null, name);
		}
		public static T Spawn<T>(Transform parent)
			where T : BaseObj
		{
			return Instance.SpawnImpl<T>(parent, null);
		}
		public static T Spawn<T>(Transform parent, string name)
			where T : BaseObj
		{
			return Instance.SpawnImpl<T>(parent, name);
		}

		/// <summary>
		/// Loads the prefab from Resources at this path and uses the same string as the pool key;
		/// throws if the asset is missing.
		/// </summary>
		public static void PreSpawn(string name)
		{
			Instance.PreSpawnImpl(name);
		}
		/// <summary>
		/// Keys the pool by res.name, so a later Spawn(string) with that name reaches the same
		/// pool.
		/// </summary>
		public static void PreSpawn(GameObject res)
		{
			Instance.PreSpawnImpl(res);
		}

		public static GameObject Spawn(string name)
		{
			return Instance.SpawnImpl((Transform)null, name);
		}
		public static GameObject Spawn(Transform parent, string name)
		{
			return Instance.SpawnImpl(parent, name);
		}

		public static GameObject Spawn(GameObject res)
		{
			return Instance.SpawnImpl((Transform)null, res);
		}
		public static GameObject Spawn(Transform parent, GameObject res)
		{
			return Instance.SpawnImpl(parent, res);
		}

		/// <summary>
		/// Looks up the pool by the object's current name and throws if that pool is not loaded.
		/// </summary>
		public static void Despawn(GameObject res)
		{
			Instance.DespawnImpl(res);
		}


		public static void LoadMapMenu(Action<BaseMap> callback = null)
		{
			Debug.LogError("[*&^%$#@!] FUCK IN LoadMapMenu *************\n");
			Instance.LoadMapImpl(_starter.mapMenuName, callback);
		}

		/// <summary>
		/// Lets the maps config write into _starter first, chosen by random map index or default,
		/// and only then reads mapBattleName, so the scene loaded is whatever the config left
		/// there.
		/// </summary>
		public static void LoadMapBattle(Action<BaseMap> callback = null)
		{
			if (Instance._gameModeHandler.CanUseRandomMap())
				Instance._mapsConfig.FillMap(_starter, GameModeHandler.MapIndex);
			else
				Instance._mapsConfig.FillDefaultMap(_starter);
		
			Instance.LoadMapImpl(_starter.mapBattleName, callback);
		}

		/// <summary>
		/// Runs as a coroutine on Boot, so it depends on Boot's GameObject staying active.
		/// </summary>
		public static void WaitFrames(int frames, Action callback)
		{
			Instance.WaitFramesImpl(frames, callback);
		}
		public static Coroutine WaitTime(float time, Action callback)
		{
			return Instance.WaitTimeImpl(time, callback);
		}

		#endregion

		#region Accessors

		public static BaseMap Map
		{
			get
			{
				// The bool test uses Unity's object comparison, so a destroyed instance also
				// yields null.
				return Instance ? Instance.map : null;
			}
		}
		public static MapMenu MapMenu
		{
			get
			{
				return Instance ? Instance.mapMenu : null;
			}
		}
		public static MapBattle MapBattle
		{
			get
			{
				return Instance ? Instance.mapBattle : null;
			}
		}

		public static Data Data
		{
			get
			{
				return Instance ? Instance.mainData : null;
			}
		}
		public static UnityCamera CamMain
		{
			get
			{
				return Instance ? Instance.camMain : null;
			}
		}

		public static CameraOrbit CommonCamera
		{
			get
			{
				return Instance ? Instance._commonCamera : null;
			}
		}

		public static ICameraConfig CameraCarConfig
		{
			get
			{
				return Instance ? Instance._camCarConfig : null;
			}
		}

		public static ICameraConfig CameraCharConfig
		{
			get
			{
				return Instance? Instance._camCharConfig : null;
			}
		}

		public static ICameraConfig CameraHeliConfig
		{
			get
			{
				return Instance ? Instance._camHeliConfig : null;
			}
		}

		public static ICameraConfig CameraTankConfig
		{
			get
			{
				return Instance ? Instance._camTankConfig : null;
			}
		}

		public static ICameraConfig CameraTrooperCarConfig
		{
			get
			{
				return Instance ? Instance._camTrooperCarConfig : null;
			}
		}

		public static ICameraConfig CameraFPConfig
		{
			get
			{
				return Instance ? Instance._camFPConfig : null;
			}
		}

		public static UIRoot UIRoot
		{
			get
			{
				return Instance ? Instance.uiRoot : null;
			}
		}

		public static NetGame NetGame
		{
			get
			{
				return Instance ? Instance.netGame : null;
			}
		}

		public static Game Game
		{
			get
			{
				return Instance ? Instance.game : null;
			}
		}

		public static Analytics Analytics
		{
			get
			{
				return Instance ? Instance.analytics : null;
			}
		}

		public static Localization Localization
		{
			get
			{
				return Instance ? Instance.localization : null;
			}
		}

		public static QualityManager QualityManager
		{
			get
			{
				return Instance ? Instance.qualityManager : null;
			}
		}

		public static PlayFabClient PlayFabClient
		{
			get
			{
				return Instance ? Instance.playFabClient : null;
			}
		}

		public static Purchaser Purchaser
		{
			get
			{
				return Instance ? Instance.purchaser : null;
			}
		}

		public static AchievementsController Achievements
		{
			get
			{
				return Instance ? Instance.achievements : null;
			}
		}

		public static ILeaderboardManager LeaderboardManager
		{
			get
			{
				return Instance ? Instance.leaderboardManager : null;
			}
		}

		public static IBrakerManager BrakeManager
		{
			get
			{
				return Instance ? Instance._brakeManager : null;
			}
		}

		public static IGameModeHandler GameModeHandler
		{
			get
			{
				return Instance ? Instance._gameModeHandler : null;
			}
		}

		public static IVibrator Vibrator
		{
			get
			{
				return Instance ? Instance._vibrator : null;
			}
		}

		public static IGroupIDCreator IDCreator
		{
			get
			{
				// Unlike the other accessors this has no Instance check and throws
				// NullReferenceException before Start has registered an instance.
				return Instance._idCreator;
			}
			private set
			{
				Instance._idCreator = value;
			}
		}

		/// <summary>
		/// Group gets a squad ID creator built with 2, Zombies a zombie creator built with 2, and
		/// PlayAlone one where everyone is an opponent. Any other value leaves both locals null:
		/// IDCreator is then set to null and the Initialize call throws NullReferenceException.
		/// </summary>
		public static void CreateGameMode(GameMode gm)
		{
			IGameModeHandler gameModeHandler = null;
			IGroupIDCreator idCreator = null;

			switch (gm)
			{
				case GameMode.Group:
					gameModeHandler = new GameModeHandlerGroup();
					idCreator = new GroupIDCreatorSquad(2);
					break;
				case GameMode.PlayAlone:
					gameModeHandler = new GameModeHandlerPlayAlone();
					idCreator = new GroupIDCreatorAgainstEveryone();
					break;
				case GameMode.Zombies:
					gameModeHandler = new GameModeHandlerZombies();
					idCreator = new GroupIDCreatorZombi(2);
					break;
			}
			IDCreator = idCreator;
			Instance._gameModeHandler = gameModeHandler;
			gameModeHandler.Initialize();
		}


		public static StageController Stager
		{
			get; private set;
		}

		/// <summary>
		/// A null or destroyed controller leaves the current Stager unchanged; otherwise the
		/// controller is stored, then localization is initialised, then the stage is updated, in
		/// that order.
		/// </summary>
		public static void SetStager(StageController val)
		{
			if (!val)
			{
				val = null;
			}
			else
			{
				Stager = val;
				Stager.InitLocalization();
				Stager.UpdateStage();
			}
		}

		/// <summary>
		/// Returns silently when either camera, its transform or the config is missing. Otherwise
		/// the main camera goes under the orbit rig's CamSlot at the config offset. AttachToFollow
		/// parents the rig to the target and makes it static; otherwise the rig moves to the scene
		/// root and its static state is reset.
		/// </summary>
		public static void CameraSetTarget(Transform target, ICameraConfig cameraConfig)
		{
			if (
				!CommonCamera ||
				!CamMain ||
				cameraConfig == null ||
				!CommonCamera.transform ||
				!CamMain.transform
			)
				return;
			CommonCamera.SetTarget(target, cameraConfig);
			CamMain.transform.SetParent(CommonCamera.CamSlot, false);
			CamMain.transform.localPosition = cameraConfig.CameraOffset;
			if (cameraConfig.AttachToFollow)
			{
				CommonCamera.transform.SetParent(target);
				CommonCamera.SetStatic();
			}
			else
			{
				CommonCamera.transform.SetParent(null);
				CommonCamera.ResetetStatic();
			}
		}

		public static IAdsManager AdsManager
		{
			// Null until the end of Start, and throws before any instance exists.
			get { return Instance._adsManager; }
		}
		public static Transform Transform
		{
			get
			{
				return Instance.transform;
			}
		}

		public static bool Ok
		{
			get
			{
				return !NotOk;
			}
		}

		public static bool NotOk
		{
			get
			{
				return _notOk;
			}
		}

		public static StartDesc Starter
		{
			get
			{
				return _starter;
			}
		}

		/// <summary>
		/// LayerMask.NameToLayer returns -1 for an undefined layer name.
		/// </summary>
		public static int LayerOutline
		{
			get; private set;
		}

		public static int LayerPlayer
		{
			get; private set;
		}

		/// <summary>
		/// Complement of the Player layer bit: if Player is layer 8, 1 &lt;&lt; 8 is 256 and the
		/// mask has every bit set except bit 8.
		/// </summary>
		public static int LayersAllButPlayer
		{
			get; private set;
		}

		#endregion

		#region Initiate

		/// <summary>
		/// The sleep and pathfinding settings apply on every Boot, including duplicates. A second
		/// Boot returns before touching anything else. A Boot outside the start scene only saves
		/// its StartDesc and reloads the start scene, whose own Boot then does the setup.
		/// </summary>
		void Start()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			NavMesh.pathfindingIterationsPerFrame = 50;
			if (Instance)
				return;

			if (!IsStartScene())
			{
				_starter = starter;
				LoadStartScene();
				return;
			}
			Instance = this;
			_notOk = false;
			_starter = _starter ?? starter;

			DontDestroyOnLoad(this);

			// Makes Unity assertion failures throw exceptions instead of only logging.
			Assert.raiseExceptions = true;
			playFabClient = Create<PlayFabClient>();

			// Routes the networking library's instantiation through a pooled object created here.
			PhotonNetwork.PrefabPool = Create<PhotonPrefabPool>();

			Debug.Log("Version " + Application.version);

			LayerOutline = LayerMask.NameToLayer("Outline");
			LayerPlayer = LayerMask.NameToLayer("Player");
			// This mask is what the LayersAllButPlayer property returns.
			LayersAllButPlayer = ~(1 << LayerPlayer);

			Create<LogRouter>();

			// Data is initialised before the first-run block below, because that block writes into
			// its profile.
			mainData = Create<Data>();
			mainData.Init();

			achievements = new AchievementsController();
			achievements.Init();

			// Defaults apply only while the key is absent; it is set a few lines further down, so
			// later launches keep the saved profile.
			if (!PlayerPrefs.HasKey("@!"))
			{
				mainData.Profile.lang = Battle_Royale.Localization.PseudoLanguage.ChineseCN;
				mainData.Profile.SetAds(true);
				mainData.Profile.nick = "匿名新兵";
			}

			localization = Create<Localization>();
			localization.Init();

			PlayerPrefs.SetInt("@!", 1);
			leaderboardManager = new LeaderboardManager();
			_brakeManager = new BrakerManager();
			purchaser = Create<Purchaser>();

			PreSpawn<UIChatMessage>();
			uiRoot = Create<UIRoot>();
			uiRoot.Init();
			uiRoot.SetBlack(false);

			Debug.Log("[@!#@!$!%^$^!^] camMain");
			camMain = Create<UnityCamera>();
			_commonCamera = Create<CameraOrbit>("CommonCamera");
			_camCharConfig = Resources.Load<CameraConfig>("configs/CameraCharConfig");
			_camHeliConfig = Resources.Load<CameraConfig>("configs/CameraHeliConfig");
			_camCarConfig = Resources.Load<CameraConfig>("configs/CameraCarConfig");
			_camTankConfig = Resources.Load<CameraConfig>("configs/CameraTankConfig");
			_camTrooperCarConfig = Resources.Load<CameraConfig>("configs/CameraTrooperCarConfig");
			_camFPConfig = Resources.Load<CameraConfig>("configs/CameraFPConfig");

			PreSpawn<CharacterJacket>();
			// PlayerSelf is a named singleton and not a pool, unlike its neighbours.
			Create<PlayerSelf>();
			PreSpawn<UIEnemyEx>();
			PreSpawn<Player>();
			PreSpawn<BotPlayer>();
			// Several PhotonObj pools share one type and are told apart by name, each loading its
			// own Resources asset.
			PreSpawn<PhotonObj>("Character");
			PreSpawn<PhotonObj>("BotCharacter");
			PreSpawn<PhotonObj>("RadioDrop");
			PreSpawn<PhotonObj>("RandomRadioDrop");
			PreSpawn<PhotonObj>("PlayerDrop");
			PreSpawn<CharSkin>();
			PreSpawn<CharWeapon>();
			PreSpawn<CharPickup>();
			PreSpawn<Helicopter>();

			Create<PeriodicAdShower>();

			analytics = Create<Analytics>();

			CameraSetTarget(null, NullCameraConfig.NullCamConfig);

			qualityManager = Create<QualityManager>();

			netGame = Create<NetGame>();
			uiRoot.Stick.SetDependencies(netGame);

			game = Create<Game>();
			// Default mode until CreateGameMode replaces it.
			_gameModeHandler = new GameModeHandlerPlayAlone();
			_gameModeHandler.Initialize();

			_vibrator = CreateVibrator();

			// The maps config must be initialised here before LoadMapBattle can fill _starter from
			// it.
			_mapsConfig = Resources.Load<MapsConfig>("configs/MapsConfig");
			_mapsConfig.Initialize();
			// A stored profile language wins; Unknown falls back to the device's system language.
			if (mainData.Profile.lang != Battle_Royale.Localization.PseudoLanguage.Unknown)
				localization.InitLang(mainData.Profile.lang);
			else
				localization.InitLang(Application.systemLanguage);
			Debug.Log("[@!#@!$!%^$^!^] Start done");

			_adsManager = new AdsManager();

			// The first video ad request is deferred 15 seconds through a coroutine on Boot.
			WaitTime(15, delegate
			{
				_adsManager.RequestVideo();
			});
		}

		/// <summary>
		/// iOS and Android get their native vibrators; every other platform gets a generic one.
		/// </summary>
		IVibrator CreateVibrator()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.IPhonePlayer:
					return new IOSVibrator();
				case RuntimePlatform.Android:
					return new AndroidVibrator();
				default:
					return new OtherPlatformsVibrator();
			}
		}

		public static void androidQuit()
		{
			// Off Android there is no Java bridge to exit through; the player quits itself.
			if (Application.platform != RuntimePlatform.Android) { Application.Quit(); return; }
			// Gets the current activity and passes it to the static exit method of the bridge
			// class.
			AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaClass bridge = new AndroidJavaClass("org.roid.sharp.ILBridge");
			bridge.CallStatic("exit", currentActivity);

		}

		#endregion

		#region Accessors

		public Dictionary<Type, Dictionary<string, TypedPool>> TypedPools
		{
			get
			{
				return typedPools;
			}
		}

		public Dictionary<string, GameObjectPool> GoPools
		{
			get
			{
				return goPools;
			}
		}

		/// <summary>
		/// Tests only that an entry exists, not that it is Ready; a failed Spawn also leaves an
		/// entry, because GetPool creates one before the check.
		/// </summary>
		public bool IsInizializedTypedPool(Type type, string name)
		{
			return typedPools.ContainsKey(type) && typedPools[type].ContainsKey(name);
		}
		public bool IsInizializedPool(string name)
		{
			return goPools.ContainsKey(name);
		}

		/// <summary>
		/// Unlike GetPool, this never creates a pool; it logs an error and returns null when none
		/// exists.
		/// </summary>
		public TypedPool GetTypedPool(Type type, string name)
		{
			if (typedPools.ContainsKey(type) && typedPools[type].ContainsKey(name))
				return typedPools[type][name];
			Debug.LogError("Not found pool of type " + type + " // " + name);
			return null;
		}

		public GameObjectPool GetGameObjectPool(string name)
		{
			if (goPools.ContainsKey(name))
				return goPools[name];
			Debug.LogError("Not found pool of name " + name);
			return null;
		}

		/// <summary>
		/// Adds an empty ObjLink on first lookup, so even a failed Get leaves an entry whose Ready
		/// is false.
		/// </summary>
		ObjLink GetObj(Type type, string name)
		{
			Dictionary<string, ObjLink> dick = null;
			if (!objects.TryGetValue(type, out dick))
			{
				dick = new Dictionary<string, ObjLink>();
				objects.Add(type, dick);
			}

			ObjLink obj = null;
			if (!dick.TryGetValue(name, out obj))
			{
				obj = new ObjLink();
				dick.Add(name, obj);
			}

			return obj;
		}

		/// <summary>
		/// GetPool creates the pool if absent, and the method then throws because that pool is not
		/// Ready.
		/// </summary>
		public static bool CanDespawn(GameObject res)
		{
			var pool = Instance.GetPool(res.name);
			if (!pool.Ready)
				throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", res.name));
			return pool.CanDespawn(res);
		}

		/// <summary>
		/// Each new pool is a GameObject named name plus "_Pool" under Boot, so it outlives scene
		/// loads together with the persistent Boot.
		/// </summary>
		TypedPool GetPool(Type type, string name)
		{
			Dictionary<string, TypedPool> dick = null;
			if (!typedPools.TryGetValue(type, out dick))
			{
				dick = new Dictionary<string, TypedPool>();
				typedPools.Add(type, dick);
			}

			TypedPool pool = null;
			if (!dick.TryGetValue(name, out pool))

			{
				var go = new GameObject(name + "_Pool");
				go.transform.SetParent(Instance.transform, false);

				pool = go.AddComponent<TypedPool>();

				dick.Add(name, pool);
			}

			return pool;
		}

		GameObjectPool GetPool(string name)
		{
			GameObjectPool pool = null;
			if (!goPools.TryGetValue(name, out pool))

			{
				var go = new GameObject(name + "_Pool");
				go.transform.SetParent(Instance.transform, false);

				pool = go.AddComponent<GameObjectPool>();

				goPools.Add(name, pool);
			}

			return pool;
		}

		/// <summary>
		/// With no name, Create&lt;Data&gt;() uses the key "Data", which is also the Resources path
		/// that LoadObj tries.
		/// </summary>
		T CreateImpl<T>(Transform parent, string name)
			where T : BaseObj
		{
			var type = typeof(T);
			name = string.IsNullOrEmpty(name) ? type.Name : name;

			var obj = GetObj(type, name);
			if (obj.Ready)
				throw new UnityException(string.Format("Object \"{0}\":\"{1}\" Already Loaded", type.Name, name));

			return LoadObj<T>(obj, type, parent, name);
		}

		T GetImpl<T>(string name)
			where T : BaseObj
		{
			var type = typeof(T);
			name = string.IsNullOrEmpty(name) ? type.Name : name;

			var obj = GetObj(type, name);
			if (!obj.Ready)
				throw new UnityException(string.Format("Object \"{0}\":\"{1}\" Not Loaded", type.Name, name));

			// The "as" cast returns null if the stored object is of another type registered under
			// the same key.
			return obj.link as T;
		}

		void PreSpawnImpl<T>(string name)
			where T : BaseObj
		{
			var type = typeof(T);
			name = string.IsNullOrEmpty(name) ? type.Name : name;

			var pool = GetPool(type, name);
			if (pool.Ready)
				throw new UnityException(string.Format("Typed Pool \"{0}\":\"{1}\" Already Loaded", type.Name, name));

			LoadPool<T>(pool, type, name);
		}

		T SpawnImpl<T>(Transform parent, string name)
			where T : BaseObj
		{
			var type = typeof(T);
			name = string.IsNullOrEmpty(name) ? type.Name : name;

			var pool = GetPool(type, name);
			if (!pool.Ready)
				throw new UnityException(string.Format("Typed Pool \"{0}\":\"{1}\" Not Loaded", type.Name, name));

			return pool.Spawn<T>(parent);
		}

		void PreSpawnImpl(string name)
		{
			var pool = GetPool(name);
			if (pool.Ready)
				throw new UnityException(string.Format("GameObject Pool \"{0}\" Already Loaded", name));

			LoadPool(pool, name);
		}
		void PreSpawnImpl(GameObject res)
		{
			var pool = GetPool(res.name);
			if (pool.Ready)
				throw new UnityException(string.Format("GameObject Pool \"{0}\" Already Loaded", res.name));
			pool.Init(res, res.name);
		}

		GameObject SpawnImpl(Transform parent, string name)
		{
			var pool = GetPool(name);
			if (!pool.Ready)
				throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", name));
			return pool.Spawn(parent);
		}
		GameObject SpawnImpl(Transform parent, GameObject res)
		{
			var pool = GetPool(res.name);
			if (!pool.Ready)
				throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", res.name));
			return pool.Spawn(parent);
		}

		void DespawnImpl(GameObject res)
		{
			var pool = GetPool(res.name);
			if (!pool.Ready)
				throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", res.name));
			pool.Despawn(res);
		}

		/// <summary>
		/// If an asset exists, a copy is instantiated under the parent or Boot, activated and
		/// renamed to the key, dropping Unity's "(Clone)" suffix; otherwise an empty GameObject
		/// gets the component added. The link is stored before Spawn(null), so code inside Spawn
		/// can already Get this object.
		/// </summary>
		T LoadObj<T>(ObjLink obj, Type type, Transform parent, string name)
			where T : BaseObj
		{
			var res = Resources.Load<GameObject>(name);

			T link;
			if (res != null)
			{
				if (res.GetComponent<T>() == null)
					throw new UnityException(string.Format("Object Asset \"{0}\":\"{1}\" Does Not Contain Desired Component", type.Name, name));
				link = Instantiate(res, parent ? parent : transform, false)
					.GetComponent<T>();
				link.gameObject.SetActive(true);
				link.name = name;
			}
			else
			{
				var go = new GameObject(name);
				go.transform.SetParent(parent ? parent : transform, false);
				link = go.AddComponent<T>();
			}

			obj.link = link;
			link.Spawn(null);

			return link;
		}
		/// <summary>
		/// An asset's own component becomes the pool template without being instantiated. Without
		/// an asset, an inactive "Original" child of the pool carries a new component, which an
		/// abstract type cannot supply, hence that throw.
		/// </summary>
		TypedPool LoadPool<T>(TypedPool pool, Type type, string name)
			where T : BaseObj
		{
			var res = Resources.Load<GameObject>(name);

			T link;
			if (res != null)
			{
				link = res.GetComponent<T>();
				if (!link)
					throw new UnityException(string.Format("Pool Asset \"{0}\":\"{1}\" Does Not Contain Desired Component", type.Name, name));
			}
			else
			{
				if (type.IsAbstract)
					throw new UnityException(string.Format("Abstractly Typed Pool \"{0}\":\"{1}\" Not Loaded", type.Name, name));

				var go = new GameObject("Original");
				go.transform.SetParent(pool.transform, false);
				go.SetActive(false);
				link = go.AddComponent<T>();
			}

			pool.Init(link, name);


			return pool;
		}
		/// <summary>
		/// GameObject pools need an asset; there is no empty fallback.
		/// </summary>
		GameObjectPool LoadPool(GameObjectPool pool, string name)
		{
			var go = Resources.Load<GameObject>(name);
			if (!go)
				throw new UnityException(string.Format("Can't load Pool GameObject \"{0}\"", name));
			pool.Init(go, name);

			return pool;
		}

		#endregion

		#region Private

		bool IsStartScene()
		{
			return SceneManager.GetActiveScene().name == Constants.StartSceneName;
		}

		void LoadStartScene()
		{
			SceneManager.LoadScene(Constants.StartSceneName);
		}

		string loadMapName;
		Action<BaseMap> loadMapCallback;

		/// <summary>
		/// Requesting the map already loaded skips the scene load and only reruns the callback
		/// step, without calling map.Load again. Otherwise the main camera moves under Boot before
		/// the old map unloads, so it is not destroyed with the old scene. The handler is
		/// subscribed before LoadScene so it catches the new scene.
		/// </summary>
		void LoadMapImpl(string name, Action<BaseMap> callback = null)
		{
			Debug.Log("[*&^%$#@!`] Boot->LoadMapImpl: name=" + name + " |-------------\n");
			loadMapName = name;
			loadMapCallback = callback;

			if (map != null && map.name == name)
			{
				Debug.Log("[*&^%$#@!`] Boot->LoadMapImpl: trying  DoLoadMapCallback|-------------\n");

				DoLoadMapCallback();
				return;
			}

			if (map != null)
			{
				Debug.Log("[*&^%$#@!`] Boot->LoadMapImpl: trying  SetParent|-------------\n");

				CamMain.transform.SetParent(transform, false);
				map.Unload();
				map = null;
			}

			SceneManager.sceneLoaded += SceneManager_sceneLoaded;
			Debug.Log("[*&^%$#@!`] Boot->LoadMapImpl: trying  LoadScene， this.loadMapName=" + loadMapName + "|-------------\n");
			SceneManager.LoadScene(loadMapName, LoadSceneMode.Single);
		}

		/// <summary>
		/// The Unity null test stops a callback on a destroyed Boot. The fields are cleared before
		/// anything runs, so the callback may start another load. Order: camera to map.CamSlot,
		/// then execute (map.Load), then the callback receives map.
		/// </summary>
		void DoLoadMapCallback(Action execute = null)
		{
			if (this == null) return;
			var cb = loadMapCallback;
			loadMapCallback = null;
			loadMapName = null;

			if (map != null && CamMain != null)
				CamMain.transform.SetParent(map.CamSlot, false);
			if (execute != null)
				execute();
			if (cb != null)
				cb(map);
		}

		/// <summary>
		/// Scenes other than the requested one are ignored and the handler stays subscribed. For
		/// the requested scene it unsubscribes before checking, so a thrown exception leaves no
		/// handler behind.
		/// </summary>
		void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (scene.name != loadMapName)
				return;

			SceneManager.sceneLoaded -= SceneManager_sceneLoaded;

			var goes = scene.GetRootGameObjects();
			foreach (var go in goes)
			{
				// Root rules: inactive and OcclusionArea roots are skipped, stray Boot copies are
				// destroyed, exactly one BaseMap must exist with the scene's name, and any other
				// active root throws.
				if (!go.activeSelf)
					continue;
				if (go.GetComponent<OcclusionArea>() != null)
					continue;

				if (go.GetComponent<Boot>() != null)
				{
					Destroy(go);
					continue;
				}

				if (go.GetComponent<BaseMap>() != null)
				{
					if (map != null)
						throw new UnityException(string.Format("Duplicate Map Objects in Scene \"{0}\" :: \"{1}\" and \"{2}\"",
							scene.name, map.name, go.name));
					if (go.name != loadMapName)
						throw new UnityException(string.Format("Found Map Object \"{0}\" Different With Scene Name \"{1}\"",
							go.name, scene.name));
					map = go.GetComponent<BaseMap>();
					continue;
				}

				throw new UnityException(string.Format("Unknown Active Root Object \"{0}\" In Map Scene \"{1}\"", go.name, scene.name));
			}

			if (map == null)
				throw new UnityException(string.Format("Map Object Not Found In Scene \"{0}\"", scene.name));

			// Each field holds the map only when it has that type; otherwise it is null.
			mapMenu = map as MapLobby;
			mapBattle = map as MapBattle;

			DoLoadMapCallback(map.Load);
		}

		#endregion

		#region Helpers

		public void WaitFramesImpl(int frames, Action callback)
		{
			StartCoroutine(WaitFrameCoroutine(frames, callback));
		}

		/// <summary>
		/// A count of zero or less runs the callback at once, inside StartCoroutine; a count of 2
		/// waits for the end of the current frame and then the end of the next.
		/// </summary>
		IEnumerator WaitFrameCoroutine(int frames, Action callback)
		{
			for (int i = 0; i < frames; i++)
				yield return new WaitForEndOfFrame();
			if (callback != null)
				callback();
		}

		public Coroutine WaitTimeImpl(float time, Action callback)
		{
			return StartCoroutine(WaitTimeCoroutine(time, callback));
		}

		/// <summary>
		/// WaitForSeconds uses scaled time, so a time scale of zero holds the callback back.
		/// </summary>
		IEnumerator WaitTimeCoroutine(float time, Action callback)
		{
			yield return new WaitForSeconds(time);
			if (callback != null)
				callback();
		}

		#endregion

		#region LocalClasses

		/// <summary>
		/// Ready uses Unity's object bool conversion, so a destroyed singleton reads as not Ready
		/// and Create may build it again.
		/// </summary>
		class ObjLink
		{
			public BaseObj link;

			public bool Ready
			{
				get
				{
					return link;
				}
			}
		}

		/// <summary>
		/// Serialised start settings; hidden fields keep their defaults in the Inspector, and
		/// LoadMapBattle hands this object to the maps config before reading mapBattleName.
		/// </summary>
		[Serializable]
		public class StartDesc
		{
			#region Declearations

			public string mapMenuName = "Map_Lobby";

			public byte minPlayers = 2;
			public byte maxPlayers = 16;
			public int wait = 15;
			public int countdown = 10;

			[HideInInspector]
			public string mapBattleName = "Map_Battle";
			[HideInInspector]
			public float zoneSpawn = 50;
			[HideInInspector]
			public float zoneRadius = 400;
			[HideInInspector]
			public float zoneUpSpeedRadius = 200;
			[HideInInspector]
			public float zoneUpSpeed = 1;
			[HideInInspector]
			public float zoneSpeed = 0.5f;
			[HideInInspector]
			public float heliHeight = 150;
			[HideInInspector]
			public float heliSpeed = 20;

			public bool quickTesting = false;
			public bool addBots = false;
			public bool playAlone = false;

			public bool checkNewVersion = true;

			public bool SkipMenu = false;

			public int minBots = 1;
			public int maxBots = 5;

			public float radioDropHeight = 40;
			public float radioDropSpeed = 5;

			public GameMode GameMode = GameMode.PlayAlone;

			#endregion
		}
		#endregion
	}
}

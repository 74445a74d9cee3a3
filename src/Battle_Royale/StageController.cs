/*
 * Runs a networked battle-royale match through its stages (Created, Wait, Countdown, Battle,
 * Ended). The Photon master client advances the stage and broadcasts the shared data by RPC.
 * UpdateStage is the single entry point. It steps from the current stage and starts one-second
 * wait and countdown coroutines, which tick the UI and call UpdateStage again when they reach
 * zero. On Battle it spawns the shrinking zone, launches the helicopter and schedules radio drops.
 * Clients ask the master for stage and timer values, and the RPC handlers apply them locally. Zone
 * centre and radius are exposed for IsInZone checks, and Update shrinks the radius each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon;

namespace Battle_Royale
{
  public class StageController : PunBehaviour
  {
    private BattleStage _stage;
    /// <summary>
    /// Remaining seconds of the wait and countdown phases, with -1 meaning not set yet; both are
    /// sent in RpcSetStageData so a client resumes the same timers.
    /// </summary>
    private int _wait = -1;
    private int _countdown = -1;
    [SerializeField]
    private Transform mapCenter;
    [SerializeField]
    private Transform zView;
    [SerializeField]
    private Transform outlineCenter;
    [SerializeField]
    private int zHealth = 50;
    [SerializeField]
    private RandomRadioDropPlaceFinder randomRadioDropPlaceFinder;
    [SerializeField]
    private int randomDropCount;
    [SerializeField]
    private float randomDropTime;
    private Coroutine waiting;
    private Coroutine counting;
    private Coroutine randomRadioDropCountdownCoroutine;
    private string waitText = string.Empty;
    private string countdownText = string.Empty;
    /// <summary>
    /// These three flags stop repeated UpdateStage calls during Battle from spawning the zone,
    /// helicopter or drop timer twice.
    /// </summary>
    private bool zoneSpawned;
    private bool heliLaunched;
    private bool randomDropStarted;
    private Vector2 zCenter;
    private float zRadius;
    private float zSpeed;
    private float zRadiusUpSpeed;
    private float zUpSpeed;
    private bool upSpeedFlag;
    private Coroutine coroutine;
    private Coroutine checkConnection;
    /// <summary>
    /// Set once stage data arrives from the master, which stops further InitStage requests.
    /// </summary>
    private bool _isRecive;
    private Helicopter heli;
    /// <summary>
    /// Set when the radius falls below 20; it freezes shrinking in Update and ends
    /// ChangeBattleRingState.
    /// </summary>
    private bool minRadius;
    private UIMatch Match;
    private Localization localization;
    /// <summary>
    /// Toggled every 60 seconds by ChangeBattleRingState, so the zone alternates between shrinking
    /// and holding still.
    /// </summary>
    private bool move = true;
    private UIMatch match;
    private StringFast str = new StringFast(64);

    public Transform OutlineCenter
    {
      get
      {
        return this.outlineCenter;
      }
    }

    public BattleStage Stage
    {
      get
      {
        return this._stage;
      }
    }

    public Vector2 ZCenter
    {
      get
      {
        return this.zCenter;
      }
    }

    public float ZRadius
    {
      get
      {
        return this.zRadius;
      }
    }

    public int ZHealth
    {
      get
      {
        return this.zHealth;
      }
    }

    public Helicopter Heli
    {
      get
      {
        return this.heli;
      }
    }

    /// <summary>
    /// Runs on the master at a client's request and replies to all clients, so clients that are
    /// already synced also reapply the values and re-run UpdateStage.
    /// </summary>
    [PunRPC]
    public void RpcGetStageData()
    {
      this.photonView.RPC("RpcSetStageData", PhotonTargets.All, (int) this._stage, this._wait, this._countdown);
    }

    [PunRPC]
    private void RpcSetStageData(int stage, int wait, int countdown)
    {
      this._stage = (BattleStage) stage;
      this._wait = wait;
      this._countdown = countdown;
      this._isRecive = true;
      this.UpdateStage();
    }

    /// <summary>
    /// Must run before UpdateUIMatch shows stage text; until then both texts stay empty.
    /// </summary>
    public void InitLocalization()
    {
      this.localization = Boot.Localization;
      this.waitText = this.localization.Get("waitText");
      this.countdownText = this.localization.Get("countdownText");
    }

    private void OnDestroy()
    {
      if (Boot.NotOk)
        return;
      Boot.SetStager(null);
    }

    private void Awake()
    {
      if (Boot.NotOk)
        return;
      Boot.SetStager(this);
    }

    private void Start()
    {
      // Two delayed requests; the one at 10 s is sent only if no reply arrived after the first.
      this.Invoke("InitStage", 1f);
      this.Invoke("InitStage", 10f);
    }

    private void InitStage()
    {
      if (this._isRecive)
        return;
      this.photonView.RPC("RpcGetStageData", PhotonTargets.MasterClient);
    }

    public void OnCharacterReady(Character character)
    {
      if (!PhotonNetwork.isMasterClient)
        return;
      this.UpdateStage();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
      if (!PhotonNetwork.isMasterClient)
        return;
      this.UpdateStage();
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
      if (!PhotonNetwork.isMasterClient)
        return;
      Debug.Log("BECAME NEW MASTER CLIENT");
      this.UpdateStage();
    }

    /// <summary>
    /// Despawns every BotPlayer in the scene before a new bot spawn is started.
    /// </summary>
    private void CheckBotPlayersClarity()
    {
      IEnumerableEx.ForEach<BotPlayer>(UnityEngine.Object.FindObjectsOfType<BotPlayer>(), bp => bp.Despawn());
    }

    /// <summary>
    /// Each call advances at most one stage step and then refreshes the match UI; repeated calls in
    /// the same stage are absorbed by coroutine-null checks and flags.
    /// </summary>
    public void UpdateStage()
    {
      if (this.match == null)
        this.match = Boot.UIRoot.Match;
      Debug.Log("[*&^%$#@!] UpdateStage -> _stage=" + this._stage + "  **************\n");
      switch (this._stage)
      {
        // Unknown only becomes Created; a further call is needed to reach Wait.
        case BattleStage.Unknown:
          this._stage = BattleStage.Created;
          break;
        case BattleStage.Created:
          // The starter's wait and addBots values are overwritten here, so with wait 15 the stage
          // goes to Wait with _wait 16.
          Boot.Starter.wait = 15;
          Boot.Starter.addBots = true;
          if (Boot.Starter.addBots)
          {
            Debug.Log("[*&^%$#@!] UpdateStage -> _stage=" + this._stage + " try add bots ....");
            this._stage = BattleStage.Wait;
            // The extra second exists because DoWait decrements before displaying, so 16 ticks
            // show 15 down to 0.
            this._wait = Boot.Starter.wait + 1;
            // With too few players, old bots are cleared and two racing coroutines start:
            // DoBotSpawn adds bots after 3 s unless CheckConnect sees enough players first.
            if (PhotonNetwork.playerList.Length < Boot.Starter.minPlayers)
            {
              Debug.Log("[*&^%$#@!] UpdateStage -> _stage=" + this._stage + " try add bots NOT ENOUGH");
              this.CheckBotPlayersClarity();
              if (Boot.Starter.addBots)
              {
                Debug.Log("[*&^%$#@!] UpdateStage -> _stage=" + this._stage + " do add bots");
                this.coroutine = this.StartCoroutine(this.DoBotSpawn());
              }
              this.checkConnection = this.StartCoroutine(this.CheckConnect());
            }
          }
          else if (PhotonNetwork.playerList.Length >= Boot.Starter.minPlayers)
          {
            this._stage = BattleStage.Wait;
            this._wait = Boot.Starter.wait + 1;
          }
          break;
        case BattleStage.Wait:
          // A full room skips the rest of the wait, hides and closes the room, and starts the
          // countdown at once.
          if (PhotonNetwork.playerList.Length >= Boot.Starter.maxPlayers)
          {
            if (this.waiting != null)
            {
              this.StopCoroutine(this.waiting);
              this.waiting = null;
            }
            PhotonNetwork.room.IsVisible = false;
            PhotonNetwork.room.IsOpen = false;
            this._stage = BattleStage.Countdown;
            this._countdown = Boot.Starter.countdown + 1;
            this.counting = this.StartCoroutine(this.DoCountdown());
          }
          else if (this.waiting == null)
          {
            // Only one DoWait runs at a time, so repeated calls during Wait don't reset the timer.
            this.waiting = this.StartCoroutine(this.DoWait());
          }
          break;
        case BattleStage.Countdown:
          if (this.counting == null)
            this.counting = this.StartCoroutine(this.DoCountdown());
          break;
        // SpawnZone and LaunchHeli return early on non-master clients; the flags they check are
        // set in the RPC handlers, which run on every client.
        case BattleStage.Battle:
          if (!this.zoneSpawned)
            this.SpawnZone();
          if (!this.heliLaunched)
            this.LaunchHeli();
          if (!this.randomDropStarted)
          {
            // The first drop comes randomDropTime seconds after Battle begins; later drops are
            // chained from SpawnRandomRadioDrop.
            this.randomRadioDropCountdownCoroutine = Boot.WaitTime(this.randomDropTime, () => this.SpawnRandomRadioDrop());
            this.randomDropStarted = true;
          }
          break;
        case BattleStage.Ended:
          break;
        default:
          throw new UnityException("Unsupported Stage " + this._stage);
      }
      this.UpdateUIMatch();
    }

    /// <summary>
    /// Ticks once per second and, at zero, moves to Countdown and calls UpdateStage, which starts
    /// DoCountdown.
    /// </summary>
    private IEnumerator DoWait()
    {
      StageController controller = this;
      WaitForSeconds delay = new WaitForSeconds(1f);
      while (controller._wait > 0)
      {
        controller._wait = controller._wait - 1;
        controller.UpdateTime(controller._wait);
        yield return delay;
      }
      controller.waiting = null;
      controller._stage = BattleStage.Countdown;
      controller._countdown = Boot.Starter.countdown + 1;
      controller.UpdateStage();
      yield return null;
    }

    private IEnumerator DoCountdown()
    {
      StageController controller = this;
      Debug.Log("[*&^%$#@!] UpdateStage -> DoCountdown _stage....GOGOGO");
      WaitForSeconds delay = new WaitForSeconds(1f);
      while (controller._countdown > 0)
      {
        controller._countdown = controller._countdown - 1;
        controller.UpdateTime(controller._countdown);
        yield return delay;
      }
      controller.counting = null;
      // After the countdown, a client seeing fewer than two NetGame players disconnects; the stage
      // is still set to Battle afterwards.
      if (Boot.NetGame.Players.Count < 2)
        Boot.NetGame.Disconecct();
      controller._stage = BattleStage.Battle;
      controller.UpdateUIMatch();
      Boot.NetGame.Players.ForEach(pl => pl.OnHeliLaunched());
      controller.UpdateStage();
      yield return null;
    }

    /// <summary>
    /// If CheckConnect sees enough players within these 3 s it stops this coroutine first, so no
    /// bots are added.
    /// </summary>
    private IEnumerator DoBotSpawn()
    {
      StageController controller = this;
      Debug.Log("[*&^%$#@!] StageController->DoBotSpawn _stage");
      int num = 3;
      yield return new WaitForSeconds(num);
      controller.StopCoroutine(controller.checkConnection);
      Boot.NetGame.StartAddBots();
      yield return null;
    }

    /// <summary>
    /// Polls every 0.1 s until the player count reaches minPlayers, then stops both bot coroutines.
    /// </summary>
    private IEnumerator CheckConnect()
    {
      StageController controller = this;
      WaitForSeconds delay = new WaitForSeconds(0.1f);
      while (PhotonNetwork.playerList.Length < Boot.Starter.minPlayers)
        yield return delay;
      if (controller.coroutine != null)
        controller.StopCoroutine(controller.coroutine);
      if (controller.checkConnection != null)
        controller.StopCoroutine(controller.checkConnection);
    }

    /// <summary>
    /// Created and Wait show the wait text and Countdown shows the countdown text; every other
    /// stage clears both the text and the timer.
    /// </summary>
    private void UpdateUIMatch()
    {
      string text = string.Empty;
      switch (this._stage)
      {
        case BattleStage.Created:
          text = this.waitText;
          break;
        case BattleStage.Wait:
          text = this.waitText;
          break;
        case BattleStage.Countdown:
          text = this.countdownText;
          break;
        default:
          text = string.Empty;
          this.match.SetTime(string.Empty);
          break;
      }
      this.match.SetMatch(text);
    }

    private void UpdateTime(int time)
    {
      this.match.SetTime(time.ToString());
    }

    private void SpawnZone()
    {
      if (!PhotonNetwork.isMasterClient)
        return;
      // The zone centre is a random point on the XZ plane within zoneSpawn units of mapCenter.
      Vector2 center = new Vector2(this.mapCenter.position.x, this.mapCenter.position.z) + UnityEngine.Random.insideUnitCircle * Boot.Starter.zoneSpawn;
      float wZoneRadius = Boot.Starter.zoneRadius;
      float speed = Boot.Starter.zoneSpeed;
      float radiusUpSpeed = Boot.Starter.zoneUpSpeedRadius;
      float upSpeed = Boot.Starter.zoneUpSpeed;
      this.photonView.RPC("RpcZone", PhotonTargets.All, center, wZoneRadius, speed, radiusUpSpeed, upSpeed);
    }

    [PunRPC]
    private void RpcZone(Vector2 center, float radius, float speed, float radiusUpSpeed, float upSpeed)
    {
      this.zCenter = center;
      this.zRadius = radius;
      this.zSpeed = speed;
      this.zRadiusUpSpeed = radiusUpSpeed;
      this.zUpSpeed = upSpeed;
      this.zoneSpawned = true;
      this.zView.position = new Vector3(center.x, this.zView.position.y, center.y);
      this.zView.gameObject.SetActive(true);
      this.StartCoroutine(this.UpSpeedByRadius());
      this.StartCoroutine(this.ChangeBattleRingState());
    }

    /// <summary>
    /// Before the zone exists, every position counts as inside. The distance is measured on the XZ
    /// plane with the edge included: centre (0,0), radius 100 and pos (60, y, 80) give distance
    /// 100, so the position is inside.
    /// </summary>
    public bool IsInZone(Vector3 pos)
    {
      if (!this.zoneSpawned)
        return true;
      return (this.zCenter - new Vector2(pos.x, pos.z)).magnitude <= this.zRadius;
    }

    /// <summary>
    /// While move is true, the radius shrinks by zSpeed per second. With zSpeed 2 and radius 21, it
    /// drops under 20 after about half a second and shrinking stops for good; the final value can
    /// land slightly below 20.
    /// </summary>
    private void Update()
    {
      if (this.minRadius || !this.zoneSpawned || !this.move)
        return;
      this.zRadius -= this.zSpeed * Time.deltaTime;
      this.zView.localScale = new Vector3(this.zRadius, this.zView.localScale.y, this.zRadius);
      if (this.zRadius >= 20f)
        return;
      this.minRadius = true;
    }

    /// <summary>
    /// Counts 60 seconds and flips move each time it reaches zero, updating the UI state at the
    /// start of each cycle; it ends once minRadius is set.
    /// </summary>
    private IEnumerator ChangeBattleRingState()
    {
      StageController controller = this;
      controller.Match = Boot.UIRoot.Match;
      controller.Match.SetStateTimer(controller.move);
      int rtime = 60;
      WaitForSeconds delay = new WaitForSeconds(1f);
      while (!controller.minRadius)
      {
        if (rtime == 60)
          controller.Match.SetStateTimer(controller.move);
        rtime = rtime - 1;
        controller.Match.SetTimeTimer(rtime);
        if (rtime == 0)
        {
          controller.move = !controller.move;
          rtime = 60;
        }
        yield return delay;
      }
    }

    /// <summary>
    /// Checks every 0.5 s; once the radius drops below zRadiusUpSpeed, the speed switches to
    /// zUpSpeed a single time.
    /// </summary>
    private IEnumerator UpSpeedByRadius()
    {
      StageController controller = this;
      while (!controller.upSpeedFlag)
      {
        if (controller.zRadius < controller.zRadiusUpSpeed)
        {
          controller.zSpeed = controller.zUpSpeed;
          controller.upSpeedFlag = true;
        }
        yield return new WaitForSeconds(0.5f);
      }
    }

    /// <summary>
    /// Does nothing when no drop timer is pending.
    /// </summary>
    public void StopRandomRadioDropCountdown()
    {
      if (this.randomRadioDropCountdownCoroutine == null)
        return;
      Boot.Instance.StopCoroutine(this.randomRadioDropCountdownCoroutine);
      this.randomRadioDropCountdownCoroutine = null;
    }

    /// <summary>
    /// Every client reschedules the next timer, but only the master spawns the drop.
    /// </summary>
    private void SpawnRandomRadioDrop()
    {
      --this.randomDropCount;
      if (this.randomDropCount < 0)
      {
        this.randomRadioDropCountdownCoroutine = null;
      }
      else
      {
        this.randomRadioDropCountdownCoroutine = Boot.WaitTime(this.randomDropTime, () => this.SpawnRandomRadioDrop());
        if (!PhotonNetwork.isMasterClient)
          return;
        // Searching within 95% of the zone radius keeps drops inside the edge; a radius of 200
        // gives a search circle of 190.
        Vector3 vector3 = this.randomRadioDropPlaceFinder.FindFreePlaceByCircle(this.zRadius * 0.95f, this.zCenter);
        Vector3 position = new Vector3(vector3.x, 0.0f, vector3.z);
        this.SpawnRandomRadioDrop(position);
      }
    }

    private void SpawnRandomRadioDrop(Vector3 position)
    {
      GameObject go = PhotonNetwork.InstantiateSceneObject("RandomRadioDrop", position + Vector3.up * 10000f, this.transform.rotation, 0, null);
      go.transform.position = position;
      RandomRadioDrop component = go.GetComponent<RandomRadioDrop>();
      component.NetWorldItemData(DataUtils.ItemsDataToRaw(Boot.Data.Game.radioDrop));
      component.NetRadioDrop(position);
    }

    private void LaunchHeli()
    {
      if (!PhotonNetwork.isMasterClient)
        return;
      // The helicopter starts on a 600-unit circle around outlineCenter at a random angle and
      // heads toward the zone centre. The auto-drop time is 600 / heliSpeed * 1.2, so a speed of
      // 50 gives 14.4 s.
      float num1 = 600f;
      Vector2 position = Utils.CirclePoint(new Vector2(this.outlineCenter.position.x, this.outlineCenter.position.z), num1, Utils.RandomAngle());
      float num2 = num1 / Boot.Starter.heliSpeed * 1.2f;
      Vector2 dir = this.zCenter - position;
      Vector3 start = new Vector3(position.x, Boot.Starter.heliHeight, position.y);
      this.photonView.RPC("RpcHeli", PhotonTargets.All, start, dir, Boot.Starter.heliSpeed, num2);
    }

    [PunRPC]
    private void RpcHeli(Vector3 start, Vector2 dir, float speed, float autoDrop)
    {
      this.heli = Boot.Spawn<Helicopter>();
      // The second time value passed is 10 s after the auto-drop time.
      this.heli.Launch(start, dir, speed, autoDrop, autoDrop + 10f);
      this.heliLaunched = true;
      Boot.Get<UIMatch>(null).ActiveBtnMap(true);
    }

    /// <summary>
    /// Does nothing until a helicopter has been launched.
    /// </summary>
    public void DeInitHeli()
    {
      if (this.heli == null)
        return;
      this.heli.DeInit();
    }

    /// <summary>
    /// Stops both bot coroutines, if started, and tells NetGame to stop adding bots.
    /// </summary>
    public void StopBotCorutine()
    {
      if (this.coroutine != null)
        this.StopCoroutine(this.coroutine);
      if (this.checkConnection != null)
        this.StopCoroutine(this.checkConnection);
      Boot.NetGame.StopAddBots();
    }
  }
}

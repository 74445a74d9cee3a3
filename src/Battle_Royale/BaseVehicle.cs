/*
 * Makes a networked drivable vehicle that is also a damage target. When the owner calls GetIn, it
 * broadcasts RpcCarSetChar with its own character's view id. A non-owner first requests ownership
 * and sends that RPC after OnOwnershipTransfered reports the transfer. Health changes only on the
 * master client in TakeDamage and reaches all clients through RpcHealth. At zero the driver is
 * ejected and RpcDeath hides the vehicle. Stick input steers only for the local driver, and fast
 * collisions broadcast ram damage to characters, with a timeout per victim.
 */
namespace Battle_Royale
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class BaseVehicle : Photon.PunBehaviour, IPunObservable, ITarget, IVehicle, ICameraHolder, IMapItemSpawnPointUser
	{
		public event EventHandler OutVehicle;
		public event EventHandler InVehicle;
		public event Action<IVehicle> OnStateChanged = (a) => { };

		[SerializeField] private int maxHealth = 1000;
		[SerializeField] private Transform uiPos;
		[SerializeField] private Transform getOutPos;
		[SerializeField] private Transform _carInfoParent;
		/// <summary>
		/// Minimum controller speed in km/h for a collision to count as a ram.
		/// </summary>
		[SerializeField] private float hitSpeedKPH = 20f;
		[Range(0f, 1f)]
		[SerializeField] private float hitHealthMul = 0.5f;
		/// <summary>
		/// Seconds, measured in PhotonNetwork.time, before the same victim can be rammed again.
		/// </summary>
		[SerializeField] private float hitTimeout = 1f;
		[SerializeField] private VehicleType _vehicleType;

		protected BaseVehicleController controller;
		private CarAudio carAudio;

		private Character _character;
		private UIGetIn uiGetIn;

		private UIEnemyEx _uiEnemy;
		private int health;
		private bool dead;

		// zone
		private float zoneTime;
		/// <summary>
		/// Seconds left before the health bar hides; Point sets it and Update counts it down.
		/// </summary>
		private float _showUIEnemyTime;

		/// <summary>
		/// Maps a victim's view id to the network time until which that victim cannot be rammed.
		/// </summary>
		protected Dictionary<int, double> timeouts = new Dictionary<int, double>();

		public Transform UIPos
		{
			get
			{
				return uiPos;
			}
		}

		public Transform GetOutPos
		{
			get
			{
				return getOutPos;
			}
		}

		public Transform CarInfoParent
		{
			get
			{
				return _carInfoParent;
			}
		}

		public Transform Transform
		{
			get
			{
				return transform;
			}
		}
		public virtual bool IsShowReticle
		{
			get
			{
				return false;
			}
		}

		public virtual bool CanShot
		{
			get
			{
				return false;
			}
		}

		public virtual Vector3 GunPosition
		{
			get
			{
				return transform.position;
			}
		}

		public virtual Vector3 GunForward
		{
			get
			{
				return transform.forward;
			}
		}

		public virtual Vector3 TurretForward
		{
			get
			{
				return Vector3.forward;
			}
		}

		public Character Character
		{
			get
			{
				return _character;
			}
		}

		public bool HasChar
		{
			get
			{
				return _character != null;
			}
		}

		public bool LackChar
		{
			get
			{
				return _character == null;
			}
		}

		public UIGetIn UIGetIn
		{
			get
			{
				return uiGetIn;
			}
		}

		public UIEnemyEx UIEnemyEx
		{
			get
			{
				return _uiEnemy;
			}
		}

		public Vector3 Forward
		{
			get;
			set;
		}

		public int Health
		{
			get
			{
				return health;
			}
		}

		public int MaxHealth
		{
			get
			{
				return maxHealth;
			}
		}

		public bool IsCharacter
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// When Boot.NotOk, all setup is skipped and controller and UI references stay null.
		/// Otherwise it spawns the get-in indicator and the health bar under _carInfoParent, starts
		/// at full health and subscribes to stick changes, which OnDestroy undoes.
		/// </summary>
		private void Awake()
		{
			if (Boot.NotOk)
				return;
			controller = GetComponent<BaseVehicleController>();
			carAudio = GetComponent<CarAudio>();
			uiGetIn = Boot.Spawn<UIGetIn>(Boot.UIRoot.Indicators.transform);
			uiGetIn.SetVehicle(this);
			var prefabUIVehicleHealth = Resources.Load<GameObject>("UIEnemyVehicle");
			var go_1 = Instantiate(prefabUIVehicleHealth);
			go_1.transform.SetParent(_carInfoParent, false);
			_uiEnemy = go_1.GetComponent<UIEnemyEx>();
			health = maxHealth;
			_uiEnemy.SetHealth((float)health / maxHealth);
			Boot.UIRoot.Stick.StickChanged += OnStickChanged;
		}

		private void OnDestroy()
		{
			if (Boot.UIRoot && Boot.UIRoot.Stick != null)
				Boot.UIRoot.Stick.StickChanged -= OnStickChanged;
			if (_uiEnemy != null)
				_uiEnemy.Deactivate();
			uiGetIn.SetVehicle(null);
			uiGetIn.Despawn();
			uiGetIn = null;
		}

		public bool IsCanTriggerSpawnPoint()
		{
			return (Character != null);
		}
		
		/// <summary>
		/// The read order must mirror the write order: health, front wheel rotation as a Vector3,
		/// then rear wheel rotation as a float.
		/// </summary>
		public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (stream.isWriting)
			{
				stream.SendNext(health);
				stream.SendNext(controller.FrontWheelsRot);
				stream.SendNext(controller.RearWheelsRot);
			}
			else
			{
				health = (int)stream.ReceiveNext();
				controller.SetFrontWheelsRot((Vector3)stream.ReceiveNext());
				controller.SetRearWheelsRot((float)stream.ReceiveNext());
			}
		}

		public bool IsMine
		{
			get
			{
				return photonView.isMine;
			}
		}

		public bool NotMine
		{
			get
			{
				return !IsMine;
			}
		}

		public bool IsMeInCar
		{
			get
			{
				return HasChar && IsMine;
			}
		}

		public bool NotMeInCar
		{
			get
			{
				return !IsMeInCar;
			}
		}

		public virtual void DoFire()
		{
		}

		public virtual void SetWeapon()
		{
		}

		/// <summary>
		/// Runs controller.InVehicleAll on both paths. InVehicle is raised only when this client
		/// already owns the view; the ownership-transfer path just sends RpcCarSetChar.
		/// </summary>
		public void GetIn()
		{
			controller.InVehicleAll();
			if (IsMine)
			{
				NetSetSelfChar();
				if (InVehicle != null)
				{
					InVehicle(this, System.EventArgs.Empty);
				}
			}
			else
			{
				photonView.RequestOwnership();
			}
		}

		/// <summary>
		/// Clears the driver on all clients through RpcCarLeaveChar, then raises OutVehicle
		/// locally.
		/// </summary>
		public void GetOut()
		{
			photonView.RPC("RpcCarLeaveChar", PhotonTargets.All);
			controller.OutVehicleAll();
			if (OutVehicle != null)
			{
				OutVehicle(this, System.EventArgs.Empty);
			}
		}

		public virtual ICameraConfig GetConfig()
		{
			return Boot.CameraCarConfig;
		}

		private void NetSetSelfChar()
		{
			photonView.RPC("RpcCarSetChar", PhotonTargets.All, Boot.NetGame.SelfPlayer.Character.ViewId);
		}

		/// <summary>
		/// Exit logic for the character runs only on the owning client while a driver is set; for
		/// anything other than Car it also removes the slot weapon. Every client then clears the
		/// driver, input and revs, and hides the bar.
		/// </summary>
		[PunRPC]
		public void RpcCarLeaveChar()
		{
			if (Character != null && IsMine)
			{
				Character.OnGetOutCar(this);
				if (!(this is Car))
					Character.Weapon.RemoveWeaponFromSlot();
			}
			_character = null;
			controller.ResetAccelInput();
			controller.ResetRevs();
			if (_uiEnemy != null)
			{
				_uiEnemy.Deactivate();
			}
		}

		/// <summary>
		/// Every client resolves the driver by view id and runs SetWeapon and OnStateChanged. Only
		/// the client owning that character runs OnGetInVehicle, and if it also owns the vehicle it
		/// shows vehicle health on the player bar.
		/// </summary>
		[PunRPC]
		public void RpcCarSetChar(int charViewId)
		{
			Debug.LogFormat("CAR RpcCarSetChar {0} {1}", photonView.viewID, charViewId);
			var charView = PhotonView.Find(charViewId);
			var charObj = charView.GetComponent<Character>();
			_character = charObj;
			if (charObj.IsMine)
			{
				charObj.OnGetInVehicle(this);
				if (IsMeInCar)
				{
					Boot.UIRoot.Player.SetHealth((float)health / maxHealth);
				}
			}
			SetWeapon();

			OnStateChanged(this);
		}

		/// <summary>
		/// This event fires for transfers of any view, so the id check skips other objects. As the
		/// new owner, it then finishes a GetIn that started with RequestOwnership.
		/// </summary>
		public override void OnOwnershipTransfered(object[] viewAndPlayers)
		{
			var view = viewAndPlayers[0] as PhotonView;
			if (view.viewID != photonView.viewID)
				return;
			if (IsMine)
			{
				NetSetSelfChar();
			}
		}

		/// <summary>
		/// Counts zoneTime down each frame. Once it drops below zero it resets to 1 and deals
		/// ZHealth if the vehicle is outside the zone, which gives about one tick per second.
		/// </summary>
		private void UpdateZone()
		{
			if (zoneTime >= 0)
			{
				zoneTime -= Time.deltaTime;
			}
			else
			{
				zoneTime = 1f;
				if (Boot.Stager != null && !Boot.Stager.IsInZone(transform.position))
				{
					TakeDamage(null, Boot.Stager.ZHealth);
				}
			}
		}

		private void Update()
		{
			UpdateZone();

			if (_showUIEnemyTime > 0)
			{
				_showUIEnemyTime -= Time.deltaTime;
				if (_showUIEnemyTime <= 0)
				{
					_uiEnemy.Deactivate();
				}
			}
		}

		/// <summary>
		/// A ram needs speed of at least hitSpeedKPH and a Character target. FindTarget gets the
		/// driver's view id, or -1 when empty. A victim with no timeout entry reads 0.0, which does
		/// not block once network time is positive.
		/// </summary>
		protected virtual void OnCollisionEnter(Collision collision)
		{
			if (controller == null)
				return;
			if (controller.SpeedKPH < hitSpeedKPH)
				return;
			var driverViewId = LackChar ? -1 : _character.ViewId;
			var victim = Utils.FindTarget(driverViewId, collision.collider);
			if (victim == null)
				return;
			if (victim.Type != TargetType.Character)
				return;
			var timeout = 0.0;
			timeouts.TryGetValue(victim.ViewId, out timeout);
			if (timeout > PhotonNetwork.time)
				return;
			NetCarHit(victim);
		}

		/// <summary>
		/// Stores the timeout before sending: with hitTimeout 1 at time 50.2, the victim is skipped
		/// until 51.2. The attacker id is the driver's view id, or -1.
		/// </summary>
		public void NetCarHit(ITarget target)
		{
			timeouts[target.ViewId] = PhotonNetwork.time + hitTimeout;
			photonView.RPC("RpcCarHit", PhotonTargets.All, target.transform.GetComponent<PhotonView>().viewID, Mathf.FloorToInt(target.MaxHealth * hitHealthMul), (HasChar == false) ? -1 : _character.GetComponent<PhotonView>().viewID);
		}

		/// <summary>
		/// Runs on all clients, and each one calls the victim's TakeDamage; an id of -1, or an id
		/// that cannot be found, gives a null attacker.
		/// </summary>
		[PunRPC]
		public void RpcCarHit(int victimId, int damage, int attackerId)
		{
			var obj = PhotonView.Find(victimId);
			if (obj != null)
			{
				ITarget victim = obj.GetComponent<ITarget>();

				var attackerObj = PhotonView.Find(attackerId);
				IAttacker attacker = null;
				if (attackerId >= 0 && attackerObj != null)
					attacker = attackerObj.GetComponent<IAttacker>();
				if (victim != null)
					victim.TakeDamage(attacker, damage);
			}
		}

		/// <summary>
		/// Only the local driver steers, and a dead vehicle ignores input. Stick y is passed as
		/// both the second and third Move arguments.
		/// </summary>
		private void OnStickChanged(object sender, EventArgs e)
		{
			if (LackChar || Boot.NetGame.SelfPlayer.Character != _character)
				return;
			if (IsDead)
				return;
			controller.Move(Boot.UIRoot.Stick.Input.x, Boot.UIRoot.Stick.Input.y, Boot.UIRoot.Stick.Input.y, 0);
		}

		/// <summary>
		/// Shows the health bar to an aiming character who can take vehicles and is not the driver.
		/// The bar is green when the vehicle is empty, red when the driver is in another group, and
		/// blue otherwise. Update hides it after enemyBarTime seconds.
		/// </summary>
		public void Point(Character charWhoAim)
		{
			if (!charWhoAim.CanTakeVehicle())
				return;
			if (_character == charWhoAim)
				return;
			Color progColor = CanBeAttacked(charWhoAim) ? Color.red : Color.blue;
			if (_character == null)
				progColor = Color.green;
			_uiEnemy.SetProgressColor(progColor);
			_uiEnemy.Activate();
			_showUIEnemyTime = Boot.Data.Game.enemyBarTime;
		}

		public int OwnerId
		{
			get
			{
				return photonView.ownerId;
			}
		}

		public int ViewId
		{
			get
			{
				return photonView.viewID;
			}
		}
		public bool IsBot
		{
			get
			{
				return false;
			}
		}

		public bool IsDead
		{
			get
			{
				return dead;
			}
		}

		public bool IsHostile
		{
			get
			{
				return HasChar;
			}
		}

		/// <summary>
		/// Applies only on the master and only while alive. Health is clamped at 0, so 300 minus
		/// 500 gives 0. At 0 the vehicle is marked dead, ejects the driver and broadcasts RpcDeath.
		/// The killer id is -1 when there is no attacker, the owner id for a player and the view id
		/// for a bot.
		/// </summary>
		public void TakeDamage(IAttacker attacker, int damage)
		{
			if (!PhotonNetwork.isMasterClient)
				return;
			if (IsDead)
				return;
			health = Mathf.Max(0, health - damage);
			photonView.RPC("RpcHealth", PhotonTargets.All, health);
			if (health == 0)
			{
				dead = true;
				GetOut();
				photonView.RPC("RpcDeath", PhotonTargets.All, attacker == null ? -1 : !attacker.IsBot ? attacker.OwnerId : attacker.ViewId);
			}
		}

		[PunRPC]
		public void RpcHealth(int val)
		{
			health = val;
			_uiEnemy.SetHealth((float)health / maxHealth);
			if (IsMeInCar)
			{
				Boot.UIRoot.Player.SetHealth((float)health / maxHealth);
			}
		}

		/// <summary>
		/// Deactivating the GameObject stops Update and collisions on every client; the explosion
		/// spawns at the last position.
		/// </summary>
		[PunRPC]
		public void RpcDeath(int killer)
		{
			dead = true;
			gameObject.SetActive(false);
			Boot.Data.Game.SpawnExplosion(transform.position, Vector3.up);
			uiGetIn.SetEnabled(false);
		}

		public TargetType Type
		{
			get
			{
				return TargetType.Car;
			}
		}

		/// <summary>
		/// Clears the driver without RpcCarLeaveChar's exit steps, and detaches the get-in
		/// indicator.
		/// </summary>
		public void Reset()
		{
			_character = null;
			uiGetIn.SetVehicle(null);
		}
		
		/// <summary>
		/// An empty vehicle cannot be attacked; otherwise it is attackable only by characters of
		/// another group.
		/// </summary>
		public bool CanBeAttacked(Character character)
		{
			if (_character == null)
				return false;
			return (_character.GroupID != character.GroupID);
		}

		public VehicleType VehicleType
		{
			get
			{
				return _vehicleType;
			}
		}
	}
}

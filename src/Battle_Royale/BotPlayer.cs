/*
 * Drives a computer-controlled player through a BotState machine, and all of its decision code
 * runs only on the Photon master client. The lifecycle runs SetChar (Lobby), OnHeliLaunched
 * (Heli), a scheduled HeliDrop (HeliDropped), then OnLanded (GoToNode), with weapon equipping on a
 * random delay. Each frame, Update calls UpdateTarget, which is throttled by a timer and scans for
 * visible players and cars. It switches between GoToNode and Attack, and StatesUpdate then runs
 * the movement for the current state. _target, _targetData and the NavMeshAgent are shared across
 * these steps, and other code reads the _fire flag through FireTriggered.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

namespace Battle_Royale
{
    public class BotPlayer : Player
    {
        #region Fields

        private UnityEngine.AI.NavMeshAgent _agent;
        /// <summary>
        /// Starts as the null-object instance, and OnSpawn replaces it on the master client. Only
        /// UpdateTargetCoroutine consults it.
        /// </summary>
        private IBotUpdateCondition _botUpdateCondition = NullBotUpdateCondition.Instance;

        private Helicopter _heli;
        private int _kills;

        /// <summary>
        /// The fields marked ShowOnly are serialized so the current state and target can be watched
        /// in the inspector.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private BotState _state;

        [SerializeField]
        [ShowOnly]
        private Transform _target;

        /// <summary>
        /// This is not always in step with _target. Lobby waypoints, GoToNode points and attackers
        /// from OnTakeDamage set _target alone. UpdateAttackState reads _targetData.Type, so Attack
        /// is entered only after TargetByPriority has filled it.
        /// </summary>
        [SerializeField]
        [ShowOnly]
        private ITarget _targetData;

        [SerializeField]
        [ShowOnly]
        private bool _readyToLaunch;

        /// <summary>
        /// These are regenerated in both OnSpawn and SetChar, and their Name is what PlayerName
        /// returns.
        /// </summary>
        private BotSystemData.BotSpecialValues _specialValues;
        private List<ITarget>                  _visibleTargets;

        private Coroutine _updateCoroutine;

        private bool _fire;

        /// <summary>
        /// Counts down by deltaTime. A scan runs only once it reaches zero or below, and the timer
        /// is then reset to targetsRefreshRate.
        /// </summary>
        private float _targetsRefreshTimer;

        private YieldInstruction _waitInstruction = new WaitForSeconds(1);
        private YieldInstruction _waitOneInstruction = new WaitForSeconds(1);

        /// <summary>
        /// Holds the remaining seconds before SetLobbyWaypointTarget rolls again for a new lobby
        /// waypoint.
        /// </summary>
        private float _lobbyChangeTartgetWait;
        #endregion Fields
        #region Properties

        public override bool IsSelf{get { return false; }}

        public   int       Kills      {get { return _kills; }}
        public override BotState BotState  {get { return _state; }}

        public BotSystemData.BotSpecialValues SpecialValues {get { return _specialValues; }}

        private BotSystemData _config {get { return Boot.Data.Game.botSystem; }}

        public override string PlayerName {get { return _specialValues.Name; }}

        /// <summary>
        /// Reads and writes the character's transform. With no character, a read gives Vector3.zero
        /// and a write is dropped.
        /// </summary>
        private Vector3 _position
        {
            get
            {
                if (_character != null)
                {
                    return _character.transform.position;
                }
                return Vector3.zero;
            }
            set
            {
                if (_character != null)
                {
                    _character.transform.position = value;
                }
            }
        }

        private Quaternion _rotation
        {
            get
            {
                if (_character != null)
                {
                    return _character.transform.rotation;
                }
                return Quaternion.identity;
            }
            set
            {
                if (_character != null)
                {
                    _character.transform.rotation = value;
                }
            }
        }

        /// <summary>
        /// Needs the weapon component, a current weapon and a non-empty weapon name. It reads
        /// _character directly, so it is meant for use once a character has been set.
        /// </summary>
        public bool HasWeapon
        {
            get
            {
                return _character.Weapon != null && _character.Weapon.CurrentWeapon != null &&
                       !String.IsNullOrEmpty(_character.Weapon.CurrentWeapon.name);
            }
        }

        public bool IsMelee {get{ return HasWeapon && _character.Weapon.CurrentWeapon.mode == WeaponMode.Melee; }}

        /// <summary>
        /// Indexes the character's slot list by the current weapon's slot enum cast to int.
        /// CheckAmmo reads it only after HasWeapon is true.
        /// </summary>
        public PlayerSlot SlotInfo {get { return _character.Data.slots[(int) _character.Weapon.CurrentWeapon.slot]; }}

        public bool FireTriggered => _fire;

        private SlotType _selectedSlot = SlotType.Unknown;
        public SlotType SelectedSlot {get { return _selectedSlot; }}
        #endregion Properties

        //--------------------------------------------------------------------------------------//

        protected override void OnDespawn()
        {
            base.OnDespawn();
        }

        /// <summary>
        /// Non-master clients keep their previous state, because they never run the bot logic.
        /// </summary>
        protected override void OnSpawn()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }
            _kills         = 0;
            _state         = BotState.Disabled;
            _specialValues = _config.GenerateSpecialValues();
            _botUpdateCondition = new BotUpdateCondition(this);
        }

        protected override void OnDeinit()
        {
            _kills = 0;
            _state = BotState.Disabled;
            _agent.enabled = false;
            _target = null;
            if (_visibleTargets != null)
            {
                _visibleTargets.Clear();
            }
        }

        /// <summary>
        /// The base call runs first so that _character is assigned before the NavMeshAgent is
        /// fetched from it and Lobby is entered.
        /// </summary>
        public override void SetChar(Character _character)
        {
            base.SetChar(_character);
            _agent = _character.GetComponent<UnityEngine.AI.NavMeshAgent>();
            SetState(BotState.Lobby);
            _visibleTargets = new List<ITarget>();
            _specialValues = _config.GenerateSpecialValues();
        }

        //--------------------------------------------------------------------------------------//

        private void Update()
        {
            // Every bot decision is gated here: it needs a character, a non-Disabled state and
            // master-client authority.
            if (!hasChar || _state == BotState.Disabled || !PhotonNetwork.isMasterClient)
            {
                return;
            }
            UpdateTarget();
            UpdateSkinRot();
            StatesUpdate();
            CheckAmmo();
            // The first argument is 0 only when the agent velocity is exactly zero, and 1
            // otherwise. The second argument is true for the four combat and roaming states.
            _character.FrameUpdateBotChar(_agent.velocity == Vector3.zero ? 0 : 1,
                _state == BotState.Attack || _state == BotState.Defence || _state == BotState.GoToNode ||
                _state == BotState.LookAround);
            // If a ground-moving bot is found more than 2 units up, its path is dropped and it is
            // warped to the landing point returned for its current position.
            if (_agent.transform.position.y > 2.0f)
            {
                if (_state == BotState.Attack || _state == BotState.Defence || _state == BotState.GoToNode || _state == BotState.LookAround)
                {
                    _agent.ResetPath();
                    _agent.Warp(Boot.MapBattle.GetBotLandingPoint(_agent.transform.position).position);
                }
            }
        }

        private IEnumerator UpdateTargetCoroutine()
        {
            while (gameObject.activeSelf)
            {
                if (_botUpdateCondition.IsUpdate())
                {
                    UpdateTarget();
                    yield return _waitInstruction;
                }
                else
                {
                    yield return _waitOneInstruction;
                }
            }
        }

        /// <summary>
        /// Assigns the state, then runs that state's entry actions. Calling SetState(GoToNode)
        /// again is how a new roaming destination is picked.
        /// </summary>
        public void SetState(BotState state)
        {
            _state = state;
            switch (state)
            {
                case BotState.Disabled: break;
                case BotState.Lobby:    break;
                case BotState.InCar:    break;
                case BotState.Heli:
                    _readyToLaunch    = false;
                    _agent.enabled = false;
                    break;
                case BotState.HeliDropped:
                    _target       = Boot.MapBattle.GetBotLandingPoint(_position);
                    _agent.speed = this.Character.IsZombi ? 7 : 5;
                    break;
                case BotState.GoToNode:
                    StopFire();
                    
                    // An armed bot heads for the map point closest in XZ to the local player, or
                    // to the camera while the local player is in a car. Unarmed bots, or any bot
                    // while the local player is missing or dead, take a random point from the
                    // zone.
                    if (HasWeapon == true && Boot.NetGame.SelfPlayer.Character != null && !Boot.NetGame.SelfPlayer.Character.IsDead)
                    {
                        if (Boot.NetGame.SelfPlayer.Character.InCar)
                        {
                            _target = Boot.MapBattle.XZClosestPoint(Boot.CommonCamera.transform.position);
                        }
                        else
                        {
                            _target = Boot.MapBattle.XZClosestPoint(Boot.NetGame.SelfPlayer.Character.transform.position);
                        }
                    }
                    else
                    {
                        _target = Boot.MapBattle.PointsInZone(Boot.Data.Game.botSystem.newTargetToZoneMinDist).RandomElement();
                    }
                    
                    // If no point comes back, the previous path is kept, and UpdateGoToNodeState
                    // retries on the next frame because _target is null.
                    if (_target)
                    {
                        _agent.SetDestination(_target.position);
                        _agent.isStopped = false;
                    }
                    break;
                case BotState.Attack:
                    // This relies on _target already being set; UpdateTarget assigns it just
                    // before switching to Attack.
                    _agent.SetDestination(_target.position);
                    break;
                case BotState.LookAround:   break;
                case BotState.Defence:      StopFire();
                    break;
                case BotState.Fall:         break;
                case BotState.Dead:         StopFire();
                    break;
            }
        }

        /// <summary>
        /// InCar, LookAround, Defence, Fall, Dead and Disabled have no per-frame branch, so nothing
        /// moves them from here.
        /// </summary>
        private void StatesUpdate()
        {
            if (_state == BotState.Lobby)
            {
                UpdateLobbyState();
            }
            else if (_state == BotState.Heli)
            {
                UpdataHeliState();
            }
            else if (_state == BotState.HeliDropped)
            {
                UpdateHeliDroppedState();
            }
            else if (_state == BotState.GoToNode)
            {
                UpdateGoToNodeState();
            }
            else if (_state == BotState.Attack)
            {
                UpdateAttackState();
            }
        }

        /// <summary>
        /// The slerp factor of 12 × deltaTime closes about 20% of the remaining angle per frame at
        /// 60 fps. In Attack the skin turns in world space toward the target. Otherwise its local
        /// rotation eases back to identity, so it lines up with the character root.
        /// </summary>
        private void UpdateSkinRot()
        {
            if (_state == BotState.Attack)
            {
                _character.Skin.transform.rotation = Quaternion.Slerp(_character.Skin.transform.rotation, LookAtTargetRot(), 12f * Time.deltaTime);
            }
            else
            {
                _character.Skin.transform.localRotation = Quaternion.Slerp(_character.Skin.transform.localRotation, Quaternion.identity, 12f * Time.deltaTime);
            }
        }

        /// <summary>
        /// Once the agent is on the NavMesh and within 2 plane units of its waypoint, the bot may
        /// pick a new waypoint. If there is no agent or no target yet, it enables the agent and
        /// tries to pick one. If the agent is not on the NavMesh, it is disabled again so the next
        /// frame can retry.
        /// </summary>
        private void UpdateLobbyState()
        {
            if (_agent.enabled == true && _target != null)
            {
                if (_agent.isOnNavMesh)
                {
                    if (Utils.PlaneDistCloser(_character.transform.position, _target.position, 2f))
                    {
                        SetLobbyWaypointTarget();
                    }
                }
                else
                {
                    _agent.isStopped = true;
                    _agent.enabled = false;
                }
            }
            else
            {
                _agent.enabled = true;
                if (_agent.isOnNavMesh)
                {
                    SetLobbyWaypointTarget();
                }
                else
                {
                    _agent.enabled = false;
                }
            }
        }

        /// <summary>
        /// Schedules exactly one HeliDrop per flight, once the helicopter allows parachuting and
        /// the stage is Battle. _readyToLaunch blocks repeat scheduling and is cleared on entering
        /// Heli.
        /// </summary>
        private void UpdataHeliState()
        {
            _heli = Boot.Stager.Heli;
            if (_heli != null && _heli.CanParachute && !_readyToLaunch && Boot.Stager.Stage == BattleStage.Battle)
            {
                _readyToLaunch = true;
                
                // The float overload gives 10 up to AutoDropTime seconds. The zombie case uses the
                // int overload, whose upper bound is exclusive, so it gives 3 to 9 whole seconds.
                var time = Random.Range(10.0f, _heli.AutoDropTime);
                if (this.Character.IsZombi)
                {
                    time = Random.Range(3, 10); //open parashute on zombi too early!
                }

                Invoke("HeliDrop", time);
            }
        }

        private void UpdateHeliDroppedState()
        {
            // Moves only in XZ toward the landing point at 12 units per second, and keeps the
            // current y.
            var xz   = Vector2.MoveTowards(_position.GetXZ(), _target.position.GetXZ(), 12f * Time.deltaTime);
            _position = new Vector3(xz.x, _position.y, xz.y);
        }

        private void UpdateGoToNodeState()
        {
            // Reaching within 1 unit, or having no target, re-enters GoToNode, which picks and sets a
            // new destination.
            if (_target == null || Utils.PlaneDistCloser(_character.transform.position, _target.position, 1f))
            {
                SetState(BotState.GoToNode);
            }
            _agent.isStopped = false;
        }

        /// <summary>
        /// Keeps chasing the target's current position. The stopping distance comes from config for
        /// ranged weapons, or is a fixed 1.5 for melee against characters and 2.2 for melee against
        /// cars. Firing is then toggled each frame by ShouldFire.
        /// </summary>
        private void UpdateAttackState()
        {
            if (_target == null)
            {
                SetState(BotState.GoToNode);
                return;
            }
            _agent.SetDestination(_target.position);
            if (_targetData.Type == TargetType.Enemy)
            {
                _agent.stoppingDistance = IsMelee == false ? _config.shootingCharMinDistance : 1.5f;
            }
            else
            {
                _agent.stoppingDistance = IsMelee == false ? _config.shootingCarMinDistance : 2.2f;
            }
            if (ShouldFire)
            {
                StartFire();
            }
            else
            {
                StopFire();
            }
        }

        /// <summary>
        /// Runs through Invoke. The Disabled check skips drops that were scheduled before the bot
        /// was deinitialized. It uses the _heli that was cached when the drop was scheduled.
        /// </summary>
        private void HeliDrop()
        {
            if (_state == BotState.Disabled)
            {
                return;
            }
            _agent.enabled = false;
            SetState(BotState.HeliDropped);
            _character.HeliDrop(_heli.CharSlot);
        }

        private IEnumerator WaitToEquipPermission()
        {
            // A zombie waits exactly 1 second; any other bot waits a random time between the
            // configured minimum and maximum. It equips only if it is still roaming or attacking
            // once the wait ends.
            var waitTime = Random.Range(_config.minTimeToEquip, _config.maxTimeToEquip);

            if (this.Character.IsZombi)
            {
                waitTime = 1;
            }
            yield return new WaitForSeconds(waitTime);
            if (_state == BotState.GoToNode || _state == BotState.Attack)
            {
                EquipHighestAvailableSlot();
            }
        }

        //--------------------------------------------------------------------------------------//

        private void SetLobbyWaypointTarget()
        {
            // Called every frame while the bot stands near its waypoint. While the wait is
            // positive and a target exists, it only counts down. After that, each roll has a 15%
            // chance to pick a new waypoint. For example, a roll of 0.4 sets a fresh 0.5–2 second
            // wait instead.
            if (_lobbyChangeTartgetWait > 0)
            {
                _lobbyChangeTartgetWait -= Time.deltaTime;
                if (_target != null)
                {
                    return;
                }
            }
            var rnd = Random.value;
            if (rnd > 0.15f)
            {
                _lobbyChangeTartgetWait = Random.Range(0.5f, 2);
                return;
            }
            _target           = Boot.MapBattle.RandomLobbyWaypoint();
            _agent.SetDestination(_target.position);
            _agent.isStopped = false;
        }

        //--------------------------------------------------------------------------------------//

        private void UpdateTarget()
        {
            // Throttled by _targetsRefreshTimer. After each refresh, only armed bots in GoToNode
            // or Attack scan. Any visible target leads to one chosen by TargetByPriority and to
            // Attack; an empty scan falls through to UpdatMove.
            if (_targetsRefreshTimer > 0)
            {
                _targetsRefreshTimer -= Time.deltaTime;
                return;
            }
            _targetsRefreshTimer = _config.targetsRefreshRate;
            if (!HasWeapon)
            {
                return;
            }
            if (_state != BotState.GoToNode && _state != BotState.Attack)
            {
                return;
            }

            CalculateVisibleTargets();

            if (_state == BotState.Attack)
            {
                if (_visibleTargets.Count > 0)
                {
                    _targetData  = _config.TargetByPriority(_visibleTargets, _character);
                    _target = _targetData.transform;
                }
                else
                {
                    UpdatMove();
                }
            }
            else
            {
                if (_visibleTargets.Count > 0)
                {
                    _targetData  = _config.TargetByPriority(_visibleTargets, _character);
                    _target = _targetData.transform;
                    SetState(BotState.Attack);
                }
                else
                {
                    UpdatMove();
                }
            }
        }

        /// <summary>
        /// Coming from Attack, it clears _targetData and re-enters GoToNode. While already in
        /// GoToNode, it picks a new point only once the agent has arrived (no pending path,
        /// remaining distance within stopping distance) and has either no path or zero velocity.
        /// </summary>
        private void UpdatMove()
        {
            if (_state != BotState.GoToNode)
            {
                _targetData  = null;
                SetState(BotState.GoToNode);
            }
            else
            {
                if (!_agent.pathPending && _agent.remainingDistance <= _agent.stoppingDistance)
                {
                    if (!_agent.hasPath || _agent.velocity.sqrMagnitude == 0f)
                    {
                        _targetData  = null;
                        SetState(BotState.GoToNode);
                    }
                }
            }
        }

        //--------------------------------------------------------------------------------------//

        private void CalculateVisibleTargets()
        {
            // Rebuilt on every scan. Players are skipped if they are this bot, null, without a
            // character, in a car, dead, in the same group or not attackable. Cars are skipped if
            // they are null, dead, not hostile or not attackable.
            _visibleTargets.Clear();

            // With the local player absent, dead or far away, the list stays empty, so the bot
            // acquires no targets. The distance is compared as a squared value, so 10000 matches
            // 100 plane units.
            if(Boot.NetGame.SelfPlayer.Character == null || Boot.NetGame.SelfPlayer.Character.IsDead || SquaredDistToRealPlayer() > 10000) //ignore due to issues with self target check
            {
                return;
            }

            //players
            for (int i = 0; i < Boot.NetGame.Players.Count; i++)
            {
                var player = Boot.NetGame.Players[i];
                if (player == this)
                {
                    continue;
                }

                if (player == null)
                {
                    continue;
                }

                if (player.Character == null)
                {
                    continue;
                }

                if (player.Character.InCar)
                {
                    continue;
                }

                if (player.Character.IsDead)
                {
                    continue;
                }

                if (player.Character.GroupID == this.Character.GroupID)
                {
                    continue;
                }

                if (!player.Character.CanBeAttacked(this.Character))
                {
                    continue;
                }

                // Targets within awareness distance count as visible whatever way the bot faces.
                // Farther ones must pass the view-cone raycast.
                if (Utils.PlaneDistCloser(_position, player.Character.transform.position, _config.botAwarenessDistance))
                {
                    _visibleTargets.Add(player.Character);
                    continue;
                }

                if (CheckTargetVisibility(player.Character.transform, _config.botViewDistance))
                {
                    _visibleTargets.Add(player.Character);
                }
            }
            //cars
            for (int i = 0; i < Boot.MapBattle.Cars.Count; i++)
            {
                var item = Boot.MapBattle.Cars[i];

                if (item == null)
                {
                    continue;
                }

                if (item.IsDead)
                {
                    continue;
                }

                if (!item.IsHostile)
                {
                    continue;
                }

                if (!item.CanBeAttacked(this.Character))
                {
                    continue;
                }

                if (Utils.PlaneDistCloser(_position, item.transform.position, _config.botCarAwarenessDistance))
                {
                    _visibleTargets.Add(item);
                }
                else
                {
                    if (CheckTargetVisibility(item.transform, _config.botCarViewDistane))
                    {
                        _visibleTargets.Add(item);
                    }
                }
            }
        }

        private float SquaredDistToRealPlayer()
        {
            // While the local player is driving, the distance is measured to the vehicle instead
            // of the character.
            if (Boot.NetGame.SelfPlayer.Character.InCar && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
                return Utils.PlaneDistSquared(_character.transform.position, Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Transform.position);
            
            return Utils.PlaneDistSquared(_character.transform.position, Boot.NetGame.SelfPlayer.Character.transform.position);
        }
        
        //--------------------------------------------------------------------------------------//

        private bool CheckTargetVisibility(Transform enemy, float viewDist)
        {
            // The target must lie within half of botFov of the character's forward; a botFov of
            // 90, for example, allows 45°. The ray starts one unit ahead and one unit up. It
            // counts only if the first collider hit has the same name as the target's object, so
            // blocking geometry or a differently named child collider fails the check.
            var toEnemy = enemy.position - _position;
            var angle   = Vector3.Angle(toEnemy, _character.transform.forward);
            if (angle > _config.botFov * 0.5f) return false;
            RaycastHit hit;
            return Physics.Raycast(_position + _character.transform.forward + Vector3.up, toEnemy + Vector3.up, out hit, viewDist, (int) _config.layersToShoot) && hit.collider.name == enemy.name;
        }

        private float AngleToTarget(Transform target)
        {
            // Measured against the skin's forward rather than the character's, because in Attack
            // UpdateSkinRot turns the skin toward the target.
            var toEnemy = target.position - _position;
            var angle   = Vector3.Angle(toEnemy, _character.Skin.transform.forward);
            return angle;
        }

        private Quaternion LookAtTargetRot()
        {
            var lookPos = _target.position - _position;
            // Flattens the look vector, so the skin only turns about the vertical axis.
            lookPos.y = 0;
            return Quaternion.LookRotation(lookPos, Vector3.up);
        }

        public Vector3 TargetDir()
        {
            if (_target == null)
            {
                return Vector3.zero;
            }
            return _target.position - _position;
        }

        //--------------------------------------------------------------------------------------//

        private void EquipHighestAvailableSlot()
        {
            // Walks the slots from last to first. A zombie instead gets every weapon locked and
            // the "Zombi" melee set on the first pass, as long as any slots exist. The first
            // unlocked slot with a weapon and with ammo plus clip above zero, or any melee slot,
            // is taken. It is selected directly only when nothing is held, and is otherwise just
            // recorded in _selectedSlot.
            for (var i = _character.Data.slots.Count - 1; i >= 0; i--)
            {
                if (_character.IsZombi)
                {
                    _character.LockAllWeapon();
                    _character.SetWeapon(SlotType.Melees, 0, "Zombi");
                    return;
                }

                if (_character.Data.slots[i].Unlocked && _character.Data.slots[i].HasWeapon)
                {
                    if (_character.Data.slots[i].Ammo + _character.Data.slots[i].Clip > 0 || _character.Data.slots[i].type == SlotType.Melees)
                    {
                        if (!HasWeapon)
                        {
                            _character.Weapon.StartSelectSlot(_character.Data.slots[i].type, true);
                        }
                        else
                        {
                            _selectedSlot = _character.Data.slots[i].type;
                        }
                        break;
                    }
                }
            }
        }

        private void CheckAmmo()
        {
            if (!HasWeapon)
            {
                return;
            }
            // An empty ranged weapon triggers a new slot choice. This repeats every frame while
            // ammo plus clip stays at zero or below.
            if (!IsMelee && SlotInfo.ammo + SlotInfo.Clip <= 0)
            {
                EquipHighestAvailableSlot();
            }
        }

        private bool ShouldFire
        {
            get
            {
                if (IsMelee)
                {
                    // Melee fires within 50° of the skin's facing. Ranged weapons need the target
                    // inside the weapon's maxRange and within 30°.
                    return Mathf.Abs(AngleToTarget(_target)) < 50;
                }
                if (Utils.PlaneDistCloser(_position, _target.position, _character.Weapon.CurrentWeapon.maxRange) && Mathf.Abs(AngleToTarget(_target)) < 30) return true;
                return false;
            }
        }

        //--------------------------------------------------------------------------------------//

        public void StartFire()
        {
            _fire = true;
        }

        public void StopFire()
        {
            _fire = false;
        }

        public bool HittingTarget()
        {
            // Random.value lies in [0, 1], so an accuracy of 0.3 hits about 30% of the time.
            return Random.value <= _config.botAccurancy;
        }

        protected override void OnDeath(int killer)
        {
            // Assigns the state directly, so no SetState entry action runs.
            _state         = BotState.Dead;
            _agent.enabled = false;
            StopFire();
        }

        public override void OnHeliLaunched()
        {
            SetState(BotState.Heli);
        }

        public override void OnLanded()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            // The agent is enabled first, because isOnNavMesh is checked next. When that check
            // fails, the bot stays Disabled and WakeUp retries.
            _agent.enabled = true;

            if (!_agent.isOnNavMesh)
            {
                SetState(BotState.Disabled);
                StartCoroutine(WakeUp());
                return;
            }

            SetState(BotState.GoToNode);
            StartCoroutine(WaitToEquipPermission());
        }

        private IEnumerator WakeUp()
        {
            // Switches the agent on, waits a second, and switches it off for another second if it
            // is still off the NavMesh. Once placed, it follows the same path as a normal landing.
            while (!_agent.isOnNavMesh)
            {
                _agent.enabled = true;
                yield return new WaitForSeconds(1);

                if (!_agent.isOnNavMesh)
                {
                    _agent.enabled = false;
                    yield return new WaitForSeconds(1);
                }
            }

            SetState(BotState.GoToNode);
            StartCoroutine(WaitToEquipPermission());
        }

        public override void OnTakeDamage(IAttacker attacker)
        {
            if (attacker == null)
            {
                return;
            }
            // Only roaming or looking-around bots react, and they walk toward the attacker's
            // position without entering Attack. The state is assigned directly, so GoToNode's
            // point picking is bypassed until UpdateGoToNodeState finds the bot within 1 unit.
            if (_state == BotState.GoToNode || _state == BotState.LookAround)
            {
                _target        = attacker.transform;
                _state         = BotState.GoToNode;
                _agent.SetDestination(attacker.transform.position);
            }
        }

        //--------------------------------------------------------------------------------------//
    }
}

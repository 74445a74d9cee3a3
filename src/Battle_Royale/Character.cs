/*
 * Drives one pooled character, either a human player or a bot, in a Photon-networked battle
 * royale. It covers physics movement and ground checks, the helicopter drop, the parachute and
 * landing, entering and leaving vehicles, health and jacket damage, death or zombie conversion,
 * emote animations, and the pickup of world items. The usual order is that OnPhotonSpawn runs
 * first and Init then builds the rigidbody settings, skin, weapon, pickup and data, and starts
 * asking the master for a group ID. After that, FrameUpdateChar or FrameUpdateBotChar supplies
 * input each frame, and Update does the ground sphere casts, applies the forces and clears that
 * input. Damage enters through RpcHit and TakeDamage; only the owner or the master-side bot
 * changes health, and a health of zero goes to GameModeHandler, which is given HandleDead and
 * HandleReincarnation. The owner keeps its values in data, and every other copy keeps the sync
 * fields that the health and jacket RPC methods set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Implementing both ITarget and IAttacker lets a character receive hits and also be credited
    /// with them. GroupID is the side check both roles use.
    /// </summary>
    public class Character : PhotonObj, IPunObservable, ITarget, IAttacker, IMapItemSpawnPointUser
    {
        /// <summary>
        /// Cleared in Init before the group request and set by SetZombi. At zero health it chooses
        /// HandleDead instead of HandleReincarnation, and it also stops HandleDead from dropping
        /// loot.
        /// </summary>
        private bool                isZombi;
        /// <summary>
        /// Only the flag changes for every copy; the UI switch to zombie mode happens just for the
        /// local human player. GroupID is not touched here.
        /// </summary>
        public void            SetZombi() 
        { 
            isZombi = true; 
            if(IsMine)
            {
                Boot.UIRoot.HideShiperAim(false);

                // Let's turn off all the user interface
                Boot.UIRoot.Equipment.Deactivate();
                Boot.UIRoot.Battle.SetZombiMode();
                Boot.UIRoot.Player.SetZombiMode();
            }
        }
        /// <summary>
        /// Two characters that both still hold this value count as the same group, so CanBeAttacked
        /// is false and TakeDamage ignores hits between them until group IDs arrive.
        /// </summary>
        public const int    DEFAULT_GROUP_ID = -1; //-1 - player or bot didn't  involved in game logic like zombi fight

        [SerializeField] float      mass = 10f;     
        [SerializeField] float      drag = 3f;
        [SerializeField] float      angularDrag = 20f;
        /// <summary>
        /// Every force below is multiplied by this value. With the defaults, walking gives 6 ×
        /// 10000 = 60000 and a jump gives 200 × 10000 = 2,000,000.
        /// </summary>
        [SerializeField] float      forceFactor = 10000f;
        [SerializeField] float      walkForce = 6f;
        [SerializeField] float      runForce = 20f;
        [SerializeField] float      jumpForce = 200f;
        [SerializeField] float      airGravity = 5f;

        /// <summary>
        /// This is a fraction taken off the capsule radius for the ground sphere casts. For
        /// example, a radius of 0.5 gives a cast radius of 0.5 × 0.9 = 0.45, so the capsule's own
        /// sides don't touch walls.
        /// </summary>
        [SerializeField] float      shellOffset = 0.1f;
        /// <summary>
        /// This is how far below the capsule bottom the normal ground probe reaches and still
        /// counts as grounded.
        /// </summary>
        [SerializeField] float      groundCheckDistance = 0.01f;
        /// <summary>
        /// This longer reach is used only on the first frame after leaving the ground without a
        /// jump, so the character can be pulled back onto a slope or step.
        /// </summary>
        [SerializeField] float      stickGroundDistance = 0.5f;
        /// <summary>
        /// Surfaces whose normal is tilted more than this many degrees from up are not snapped
        /// onto.
        /// </summary>
        [SerializeField] float      stickGroundAngle = 85f;
        /// <summary>
        /// This curve is evaluated at the angle between the ground normal and up, which is never
        /// negative. Flat ground gives 1, a 90° wall gives 0, and 45° gives 0.5, because the flat
        /// tangents make the curve symmetric between the keys.
        /// </summary>
        [SerializeField] AnimationCurve slopeCurveModifier = new AnimationCurve(new Keyframe(-90, 1f), new Keyframe(0, 1f), new Keyframe(90, 0f));
        [SerializeField] bool       ShieldForTests = false;
        /// <summary>
        /// Bots make IsMine and NotMine both false, which sends them down separate branches from
        /// human characters in almost every method.
        /// </summary>
        [SerializeField] bool       isBot = false;

        /// <summary>
        /// This collider is enabled for human characters in Init, turned off on death and on
        /// entering a car, and turned back on by ResetBody.
        /// </summary>
        [SerializeField] Collider   contextCollider;

        [SerializeField] AudioClip      jumpSound;
        [SerializeField] AudioClip      groundSound;
        [SerializeField] List<AudioClip>    stepSounds;

        [SerializeField] Player         player;
        private Rigidbody               body;
        private CapsuleCollider         capsule;
        private CharSkin                skin;
        private CharWeapon              weapon;
        private CharPickup              pickup;
        private PlayerData              data;
        /// <summary>
        /// The normalized stick direction is written in FrameUpdateChar and turned into force in
        /// Update, which then sets it back to zero. Input therefore only acts on frames where it
        /// was supplied.
        /// </summary>
        private Vector2                 move;
        /// <summary>
        /// This is the stick deflection that scales both the walking force and the owner's
        /// animation direction.
        /// </summary>
        private float                   moveVal = 0f;
        private float                   speed = 0f;
        /// <summary>
        /// Update recomputes this every frame from a sphere cast. Remote copies overwrite it from
        /// the stream instead.
        /// </summary>
        private bool                    grounded = false;
        /// <summary>
        /// This holds the previous frame's grounded value, so that landing and walking off an edge
        /// can be detected.
        /// </summary>
        private bool                    prevGrounded = false;
        private Vector3                 groundNormal;
        /// <summary>
        /// This is a one-frame jump request. FrameUpdateChar sets it, Update clears it, and remote
        /// copies receive it through the stream so their animations show the jump.
        /// </summary>
        private bool                    doJump = false;
        /// <summary>
        /// This is true from the jump impulse until the next landing, and it stops the
        /// stick-to-ground snap from pulling a jumping character back down.
        /// </summary>
        private bool                    jumping = false;
        /// <summary>
        /// The drop phases are boarded (sitting in the helicopter), dropped (after HeliDrop), and
        /// landed (the first ground hit after being dropped). Movement is frozen while boarded but
        /// not yet dropped.
        /// </summary>
        private bool                    boarded = false;
        private bool                    dropped = false;
        private bool                    landed = false;
        private bool                    dead = false;
        private bool                    inCar = false;
        private bool                    inited = false;
        /// <summary>
        /// RequestGroupID keeps repeating while this is false, and a group response addressed to
        /// this character sets it to true.
        /// </summary>
        private bool                    _isInitedID = false;

        private bool              shoot = false;
        private bool              shootAvto = false;
        private bool              reload = false;

        private GameObject      parachute;
        /// <summary>
        /// This countdown spaces the out-of-zone damage checks about one second apart.
        /// </summary>
        private float           zoneTime;

        private IVehicle        _vehicle;
        /// <summary>
        /// The enemy bar is spawned once in OnPhotonSpawn and reused each time the pooled object is
        /// spawned again.
        /// </summary>
        private UIEnemyEx       _uiEnemy;

        /// <summary>
        /// These are the health and jacket values shown for copies that don't own their data. They
        /// start at int.MaxValue or 0, so the bar reads full health and no jacket until the RPC
        /// methods set real values.
        /// </summary>
        private int             syncMaxHealth;
        private int             syncHealth;
        private int             syncMaxJacket;
        private int             syncJacket;

        private Localization    localization;

        private BotPlayer       _cachedPlayerAsBot;

        /// <summary>
        /// Starting with an empty handler lets RpcDeath call OnDeath without a null check.
        /// </summary>
        public event CharHandler                OnDeath = delegate { };

        public override int                     PreSpawn { get { return 8; } }        // Character preloader size for Pool

        /// <summary>
        /// These properties turn the inspector values into the forces applied in Update. With the
        /// defaults, air gravity is 5 × 10000 = 50000 per second, and it is scaled by
        /// Time.deltaTime.
        /// </summary>
        private float                           WalkForce { get { return walkForce * forceFactor; } }
        private float                           RunForce { get { return runForce * forceFactor; } }
        private float                           JumpForce { get { return jumpForce * forceFactor; } }
        private float                           AirGravity { get { return airGravity * forceFactor; } }

        // Public props
        public AudioClip                        JumpSound       { get { return jumpSound; } }
        public AudioClip                        GroundSound     { get { return groundSound;} }
        public List<AudioClip>                  StepSounds      { get { return stepSounds; } }
        public Player                           Player          { get { return player; } }
        public CapsuleCollider                  Capsule         { get { return capsule; } }
        public CharSkin                         Skin            { get { return skin; } }
        public CharWeapon                       Weapon          { get { return weapon; } }
        public CharPickup                       Pickup          { get { return pickup; } }
        public PlayerData                       Data            { get { return data; } }

        public float                            Speed           { get { return speed; } }
        public bool                             Boarded         { get { return boarded; } }

        public void                             SetBoarded()    { boarded = true; }

        public bool                             Dropped         { get { return dropped; } }
        public void                             SetDropped()    { dropped = true; }

        public bool                             Landed          { get { return landed; } }
        public bool                             IsDead          { get { return dead; } }
        public bool                             NotDead         { get { return !dead; } }
        public bool                             IsZombi         { get { return isZombi; } }

        public bool                             IsBot           { get { return isBot; } }
        public bool                             NotBot          { get { return !isBot; } }

        /// <summary>
        /// A bot running on the master client. This is where bot health and damage are decided.
        /// </summary>
        public bool                             IsMasterBot     { get { return IsBot && IsMaster; } }   
        /// <summary>
        /// A bot on any non-master client. This is not the negation of IsMasterBot: it is false for
        /// every human character.
        /// </summary>
        public bool                             NotMasterBot    { get { return IsBot && !IsMaster; } }    


        /// <summary>
        /// Bots are never IsMine, even on the machine that runs them, so the local-player UI and
        /// input paths skip them.
        /// </summary>
        public override bool                    IsMine          { get { return base.IsMine && !IsBot; } }
        /// <summary>
        /// Also false for bots, so the check NotMine || NotMasterBot is true exactly for remote
        /// humans and non-master bot copies.
        /// </summary>
        public override bool                    NotMine         { get { return base.NotMine && !IsBot; } }

        public bool                             InCar           { get { return inCar; } }
        public bool                             Inited          { get { return inited; } }

        public void                             SetShoot        (bool shootBool)        { shoot = shootBool; }
        public void                             SetShootAvto    (bool shootAvtoBool)    { shootAvto = shootAvtoBool; }
        public void                             SetReload       (bool reloadBool)       { reload = reloadBool; }

        public GameObject                       Parachute       { get { return parachute; } }

        public BotPlayer                        PlayerBot { get { return player as BotPlayer; } }

        /// <summary>
        /// Dead characters and zombies can neither enter vehicles nor pick up items.
        /// </summary>
        public bool                             CanTakeVehicle() { return !(IsDead || IsZombi); }
        public bool                             CanPickUp() { return !(IsDead || IsZombi); }

        /// <summary>
        /// The owner reads its own data. Everyone else, including the master for its bots, reads
        /// the value last given to RpcHealth.
        /// </summary>
        public int                              Health      { get { return IsMine ? data.Health : syncHealth; } }
        public int                              MaxHealth   { get { return IsMine ? data.maxHealth : syncMaxHealth; } }

        public int                              Jacket      { get { return IsMine ? data.Jacket : syncJacket; } } 
        /// <summary>
        /// The jacket cap comes from the game config, not from syncMaxJacket, so it is the same for
        /// all characters.
        /// </summary>
        public int                              MaxJacket   { get { return Boot.Data.Game.jacketMaxHP; } }

        public int GroupID
        {
            get { return _groupID; }
            set { _groupID = value; }
        }

        /// <summary>
        /// Any difference in GroupID allows an attack. Equal groups, including both still at
        /// DEFAULT_GROUP_ID, do not.
        /// </summary>
        public bool CanBeAttacked(Character character)
        {
            bool result = GroupID != character.GroupID;
            return result;
        }

        //PUBLIC EMODJI METHODS
        public void Emodji(object sender, EventArgs e)
        {
            if (_emodjiLock) return;
            _activeEmodji = true;
            StartEmodji -= Emodji;
            // fp is read before SetThirdPerson clears it, which is why it is saved here.
            _fpView = fp;

            if(fp)
                (player as PlayerSelf).SetThirdPerson();

            Boot.UIRoot.Battle.SetBattle(false);

            RpcSetEmodji();
            weapon.HideWeapon();

            EndEmodji += Battle;
        }

        /// <summary>
        /// Handles EndEmodji. It plays the cancel trigger, unhooks itself so later EndEmodji raises
        /// are ignored, and then restores the view and the weapon.
        /// </summary>
        public void Battle(object sender, EventArgs e)
        {
            RpcSetBatlle();

            EndEmodji -= Battle;
            // Nothing else calls OnEndEmodji (it was the end of the cancel animation, art that is not here).
            OnEndEmodji();
        }

        /// <summary>
        /// The _activeEmodji guard makes a repeat call do nothing. Re-subscribing Emodji at the end
        /// lets the next StartEmodji raise begin a new emote.
        /// </summary>
        public void OnEndEmodji()
        {
            if (!_activeEmodji) return;
            _activeEmodji = false;

            if (_fpView)
                (player as PlayerSelf).SetFirstPerson();

            weapon.ShowWeapon();

            // Battle UI comes back only if the game is still in the Battle state, for example not
            // after the screen has moved to a car.
            Boot.UIRoot.Battle.SetBattle(Boot.UIRoot.GetGameState == UIRoot.GameState.Battle);

            StartEmodji += Emodji;
        }

        /// <summary>
        /// StartEmodji is public so outside code can trigger an emote. EndEmodji is private and
        /// only raised through SafeRaise by actions that should end one.
        /// </summary>
        public EventHandler StartEmodji;
        private EventHandler EndEmodji;

        [PunRPC]
        public void RpcSetEmodjiId(int id)
        {
            // These parameter and trigger names have to match the ones in the skin's Animator
            // controller.
            Skin.Animator.SetInteger("Emodji_Id", id);
        }
        [PunRPC]
        public void RpcSetEmodji()
        {
            Skin.Animator.SetTrigger("Emodji");
        }
        [PunRPC]
        public void RpcSetBatlle()
        {
            Skin.Animator.SetTrigger("Cancel_Emodji");
        }

        //////////////////////////////////////////////////////////////////////////
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // In an offline bot game nothing is written or read, so remote values stay as they
            // are.
            if ( Boot.NetGame.IsOfflineBotGame )
                return;

            // The receive branch reads the fields in exactly this order: speed, grounded, doJump,
            // shoot, auto-shoot and reload. Changing one list without the other shifts every value
            // after the change.
            if (stream.isWriting)
            {
                stream.SendNext(speed);
                stream.SendNext(grounded);
                stream.SendNext(doJump);
                stream.SendNext(skin.Shoot);
                stream.SendNext(skin.AvtoShoot);
                stream.SendNext(skin.Reload);
            }
            else
            {
                // A failed read or cast is logged, and any fields read before it keep their new
                // values.
                try
                {
                    speed = (float)stream.ReceiveNext();
                    grounded = (bool)stream.ReceiveNext();
                    doJump = (bool)stream.ReceiveNext();
                    skin.SetShoot((bool)stream.ReceiveNext());
                    skin.SetAvtoShoot((bool)stream.ReceiveNext());
                    skin.SetReloadVal((bool)stream.ReceiveNext());
                    // Received values go straight into the animation state so remote characters
                    // play without running Update's movement.
                    UpdateSkin();
                }
                catch (Exception e)
                {
                    Debug.LogError("## " + e.Message);
                }
            }
        }

        public PhotonPlayer GetPhotonPlayer()
        {
            // Looks the view up again by its own viewID and returns its owner.
            return PhotonView.Find(photonView.viewID).owner;
        }

        /// <summary>
        /// Called when the pooled object is spawned. inited stays false until Init runs, which
        /// keeps UpdateGroup from touching the half-built character. NetGame is told about the
        /// character before Init, and Init is what gets its Player.
        /// </summary>
        protected override void OnPhotonSpawn()
        {
            if(_uiEnemy==null)
                _uiEnemy = Boot.Spawn<UIEnemyEx>(transform);

            inited = false;
            Boot.NetGame.OnCharSpawned(this);

            localization = Boot.Localization;
        }

        /// <summary>
        /// Resets every per-life field, because pooled objects keep their old values. The order
        /// matters: physics and flags come first, then the skin and data for each ownership case,
        /// then the group request, and only after those the parachute, weapon, pickup and audio,
        /// which all read the skin.
        /// </summary>
        public void Init(Player _player)
        {
            if (IsMine)
            {
                Boot.UIRoot.HideShiperAim(false);
                Boot.UIRoot.Battle.ResetZombiMode();
            }

            _isInitedID = false;
            GroupID = DEFAULT_GROUP_ID;
            player = _player;

            body = GetComponent<Rigidbody>();
            capsule = GetComponent<CapsuleCollider>();

            if (NotBot)
            {
                contextCollider.enabled = true;
            }

            // Clearing this map means a reused character gets a new ID from IDCreator the next
            // time it asks, instead of its previous group.
            _requestersGroup.Clear();

            capsule.enabled = true;
            capsule.isTrigger = false;

            body.mass = mass;
            body.drag = drag;
            body.angularDrag = angularDrag;
            body.useGravity = true;
            // Only remote human copies are kinematic. NotMine is false for bots, so bot bodies are
            // simulated on every client.
            body.isKinematic = NotMine;
            // X and Z rotation are frozen to keep the capsule upright. Yaw is set directly from
            // the camera in FrameUpdateChar.
            body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

            move = Vector2.zero;
            doJump = false;

            // Starting as grounded makes prevGrounded true on the first Update, so a spawn
            // slightly above the floor takes the stick-to-ground path instead of falling freely.
            grounded = true;
            prevGrounded = true;
            groundNormal = Vector3.up;

            dead = false;
            boarded = false;
            dropped = false;
            landed = false;
            inCar = false;

            _vehicle = null;
            _vehicles.Clear();

            _uiEnemy.Deactivate();

            // A new skin is spawned on every Init and despawned in OnPhotonDespawn.
            skin = Boot.Spawn<CharSkin>(transform);

            if (IsBot)
            {
                // Remote values are unknown yet, so the bar shows 1.0 health (int.MaxValue /
                // int.MaxValue) and 0 jacket.
                syncHealth = int.MaxValue;
                syncMaxHealth = int.MaxValue;
                syncJacket = 0;
                syncMaxJacket = int.MaxValue;
                if ( IsMaster )
                {
                    // The master builds the bot's data from the startPlayer template, with its
                    // maximum health fixed at 100 and no medkits.
                    data = ObjectCopier.Clone( Boot.Data.Game.startPlayer );
                    data.maxHealth = 100;
                    Debug.Log("[*&^%$#@!`] Character->Init: maxHealth=" + data.maxHealth);

                    data.SetHealth( data.maxHealth );
                    data.SetMedKits( 0 );

                    // The skin comes from the bot's SpecialValues. RpcSetSkin does nothing on the
                    // master bot itself, so SetSkin is called here as well.
                    string skinName = PlayerBot.SpecialValues.Skin;
                    SetSkin(skinName);
                    RpcSetSkin(skinName);
                    RpcMaxHealth(data.maxHealth);
                    RpcHealth(data.Health);
                    RpcMaxJacket(MaxJacket);

                    // Every slot is locked first. Each weapon in the bot's set then unlocks the
                    // slot given by its weapon data's slot enum. If two weapons share a slot, the
                    // later one wins.
                    data.slots.ForEach(slot => slot.locked = true);
                    PlayerBot.SpecialValues.WeaponSet.Cells.ForEach(w => 
                        {
                            WeaponData weaponData = Boot.Data.Weapons.GetWeapon(w.Name);
                            PlayerSlot slot = data.slots[(int)weaponData.slot];
                            slot.locked = false;
                            slot.ammo = w.Ammo;
                            slot.weapon = w.Name;
                            slot.type = weaponData.slot;
                        });
                }
                else
                {
                    // Non-master bot copies start with the default skin until RpcSetSkin supplies
                    // the real one.
                    SetSkin(Boot.Data.Game.defaultSkin);
                }
                UpdateUIEnemy();
            }
            else if (IsMine)
            {
                data = ObjectCopier.Clone( Boot.Data.Game.startPlayer );
                data.SetHealth( data.maxHealth );
                data.SetMedKits( 0 );
                Boot.UIRoot.Player.Init();
                UpdateUIPlayer();
                RpcMaxHealth( data.maxHealth );
                RpcHealth( data.Health );
                RpcMaxJacket( MaxJacket );

                // Slot i is usable only if the profile owns that slot.
                data.slots.ForEachI((slot, i) => 
                    {
                        slot.locked = !Boot.Data.Profile.HasSlot(i);
                    });

                Boot.UIRoot.Equipment.Init();

                SetSkin( Boot.Data.Profile.skin );
                // The jacket starts hidden because no armor has been picked up yet.
                skin.UpdateJacket(false);

                RpcSetSkin( Boot.Data.Profile.skin );

                RpcSetEmodjiId(Boot.Data.Profile.emodji);
            }
            else
            {
                syncHealth = int.MaxValue;
                syncMaxHealth = int.MaxValue;
                syncJacket = 0;
                syncMaxJacket = int.MaxValue;
                UpdateUIEnemy();
                SetSkin(Boot.Data.Game.defaultSkin);
                skin.UpdateJacket(false);
            }

            // Reset before the group request: its answer comes at once and may make this a zombie.
            isZombi = false;
            // The coroutine keeps asking until a response marks the ID as received.
            StartCoroutine( RequestGroupID() );

            // The skin view has to contain a child named SA_Parachute; if it doesn't, Find returns
            // null and reading gameObject throws.
            parachute = Skin.View.transform.Find("SA_Parachute").gameObject;

            weapon = Boot.Spawn<CharWeapon>(transform);
            // The weapon and pickup components take this character, so they must be created after
            // data and skin are in place.
            weapon.Init(this);

            pickup = Boot.Spawn<CharPickup>(transform);
            pickup.Init(this);

            Skin.View.GetComponent<CharAudio>().Init( stepSounds, jumpSound, groundSound );

            // Clears weapon state left from the object's previous life in the pool.
            weapon.ResetWeapon();

            // Set last, because UpdateGroup and other checks treat inited as meaning every
            // component above exists.
            inited = true;

            // Removing before adding leaves exactly one subscription, however many times Init runs
            // on the same pooled object.
            StartEmodji -= Emodji;
            StartEmodji += Emodji;
        }

        /// <summary>
        /// Used when a character becomes a zombie, so that only the melee slot given afterwards is
        /// usable.
        /// </summary>
        public void LockAllWeapon()
        {
            if (data == null || data.slots == null)
                return;

            for (int i = 0; i < data.slots.Count; ++i)
                data.slots[i].locked = true;
        }

        public void UnLockAllWeapon()
        {
            for (int i = 0; i < data.slots.Count; ++i)
                data.slots[i].locked = false;
        }

        /// <summary>
        /// Ends any emote, then fills the slot whose index is the SlotType value and starts
        /// selecting it. Nothing happens if data or its slots are missing.
        /// </summary>
        public void SetWeapon(SlotType type, int ammo, string name)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);

            if (data != null && data.slots != null)
            {
                PlayerSlot slot = data.slots[(int)type];
                slot.locked = false;
                slot.ammo = ammo;
                slot.weapon = name;
                slot.type = type;
                Weapon.StartSelectSlot( type, true );
            }
        }

        /// <summary>
        /// The owner or master bot applies the skin and also calls RpcSetSkin. Other copies only
        /// apply it. RpcSetSkin itself does nothing on the owner or master bot, because it only
        /// acts when NotMine or NotMasterBot.
        /// </summary>
        public void UpdateSkin(string name)
        {
            if ( IsBot )
            {
                if ( IsMaster )
                {
                    SetSkin(name);
                    RpcSetSkin(name);
                }
                else
                {
                    SetSkin(name);
                }
            }
            else if(IsMine)
            {
                SetSkin(name);
                RpcSetSkin(name);
            }
            else
            {
                SetSkin(name);
            }
        }

        internal bool IsValidView()
        {
            return photonView != null;
        }

        // SIDE:

        int _groupID = DEFAULT_GROUP_ID; //-1 - player or bot didn't  involved in game logic like zombi fight
        /// <summary>
        /// Sends one request straight away and then one every 3 seconds until RpcResponseGroupID or
        /// RpcResponseChangeGroupID sets _isInitedID.
        /// </summary>
        IEnumerator RequestGroupID()
        {
            while (!_isInitedID)
            {
                RpcRequestGroupID(ViewId);
                yield return new WaitForSeconds(3f);
            }
        }

        /// <summary>
        /// The map from requester view ID to group ID is kept by the master, so repeated requests
        /// get the same answer instead of a new group each time.
        /// </summary>
        Dictionary<int, int> _requestersGroup = new Dictionary<int, int>();

        [PunRPC]
        void RpcRequestGroupID(int requesterID)
        {
            if (IsMaster)
            {
                int id = 0;

                if (_requestersGroup.ContainsKey(requesterID))
                {
                    id = _requestersGroup[requesterID];
                }
                else
                {
                    id = Boot.IDCreator.GetID();
                    _requestersGroup[requesterID] = id;
                }

                RpcResponseGroupID(requesterID, id);
            }
        }

        [PunRPC]
        void RpcChangeGroupID(int requesterID, int currentID, int attackerID)
        {
            if (IsMaster)
            {
                int id = Boot.IDCreator.GetID(currentID);
                RpcResponseChangeGroupID(requesterID, id, attackerID);
            }
        }

        [PunRPC]
        void RpcResponseGroupID(int requester, int idGroup)
        {
            if (requester == ViewId)
            {
                GroupID = idGroup;
                _isInitedID = true;
            }

            Boot.NetGame.UpdateGroupID(requester, idGroup);
            Boot.NetGame.UpdateCharacterArray();

            Boot.GameModeHandler.UpdateSkin(this);
        }

        [PunRPC]
        void RpcResponseChangeGroupID(int requester, int idGroup, int attackerID)
        {
            if (requester == ViewId)
            {
                GroupID = idGroup;
                _isInitedID = true;

                Boot.GameModeHandler.UpdateSkin(this);

                LockAllWeapon();
                SetWeapon(SlotType.Melees, 0, "Zombi");

                dead = false;
            }

            // An attackerID below 0 means there was no attacker, so nobody gets a kill.
            if( attackerID >= 0 )
            {
                Player killer = Boot.NetGame.Get(attackerID);
                if (killer != null)
                {
                    killer.Character.TakeKill();
                }
            }

            Boot.NetGame.SwitchSide(requester, idGroup);
            Boot.NetGame.Reincarnation(this);

        }

        /// <summary>
        /// Colors this character's bar by comparing its group with the local player's group. A
        /// friend gets a blue bar that stays visible, except on the local character itself and
        /// while in a car. An enemy gets a red bar that is hidden until Point shows it for a short
        /// time. Nothing happens before Init or while there is no local character.
        /// </summary>
        public void UpdateGroup()
        {
            if (Boot.NetGame.SelfPlayer == null || Boot.NetGame.SelfPlayer.Character == null || !inited )
                return;

            if (GroupID == Boot.NetGame.SelfPlayer.Character.GroupID) 
            {
                _uiEnemy.SetProgressColor(Color.blue); //friend
                if (!IsMine)
                {
                    _uiEnemy.Activate();
                }

                // Let's remove the HP line of friendly forces in transport
                if (InCar )
                {
                    _uiEnemy.Deactivate();
                }
            
            } else
            {
                _uiEnemy.SetProgressColor( Color.red ); //enemy
                _uiEnemy.Deactivate();
            }
        }

        /// <summary>
        /// ClearCars has to run before body and capsule are set to null, because RpcLeaveCar and
        /// ResetBody use them. The skin, weapon and pickup go back to their pools, and the fields
        /// are cleared so the next Init starts from nothing.
        /// </summary>
        protected override void OnPhotonDespawn()
        {
            _vehicle = null;

            if (IsMine)
            {
                Boot.UIRoot.HideShiperAim(false);
            }

            ClearCars();

            if( parachute != null )
                parachute.SetActive( false );

            Boot.NetGame.OnCharDespawned( this );

            if (weapon != null)
            {
                weapon.ResetWeapon();
                weapon.Despawn();
            }

            if( pickup != null )
                pickup.Despawn();

            if( skin != null )
                skin.Despawn();

            weapon = null;
            pickup = null;
            skin = null;

            data = null;
            capsule = null;
            body = null;
            player = null;
            inited = false;
            inCar = false;

        }

        /// <summary>
        /// Ends any emote, then attaches the character to the seat with a zero local offset. Its
        /// collider is switched off and its body made kinematic so the helicopter carries it.
        /// </summary>
        public void EnterHeli( Transform seat )
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);

            if ( seat == null || transform == null || capsule == null || body == null )
                return;

            _uiEnemy.Deactivate();

            transform.SetParent( seat, false );
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            SetBoarded();
            capsule.enabled = false;
            body.isKinematic = true;
        }

        public void Reward()
        {
            Debug.Log("Reward = " + ViewId);
            RPCReward(ViewId);
        }

        [PunRPC]
        public void RPCReward( int idReceiver )
        {
            Debug.Log("Reward ???? = " + idReceiver + " " + ViewId);

            if( idReceiver == ViewId )
            {
                int reward = Boot.GameModeHandler.GetReward(Boot.NetGame.Targets, Boot.NetGame.AlliesCount, Boot.NetGame.GetSelfPlayerKills() ); 
                Boot.Data.AddMoney(reward);
                Boot.NetGame.ShowVictory( reward );
            }
        }

        /// <summary>
        /// Puts the character back under Boot.Transform at the drop pose and switches physics on
        /// again. It marks the character as dropped so Update starts looking for the first landing.
        /// </summary>
        public void HeliDrop( Transform drop )
        {
            capsule.enabled = true;
            body.isKinematic = false;

            transform.SetParent( Boot.Transform, false );
            transform.SetPositionAndRotation( drop.position, drop.rotation );

            SetDropped();

            StartCoroutine( ParachuteHiddenProc() );

            UpdateGroup();
        }

        /// <summary>
        /// Shows the parachute and schedules the stuck check for 30 seconds later. The first
        /// grounded check comes one second after the drop, and later checks follow every half
        /// second until the skin reports the ground.
        /// </summary>
        IEnumerator ParachuteHiddenProc()
        {
            parachute.SetActive( true );
            Invoke("KillMeIfIStuck",30f);
            yield return new WaitForSeconds( 1f );
            while( parachute.activeSelf )
            {
                if( Skin.IsGrounded() )
                    parachute.SetActive( false );

                yield return new WaitForSeconds( 0.5f );
            }
        }

        /// <summary>
        /// Runs 30 seconds after a drop. Only a bot that is still airborne or still under its
        /// parachute is given 9999 damage with no attacker. On non-master clients TakeDamage
        /// returns before health changes, so the death itself comes from the master.
        /// </summary>
        void KillMeIfIStuck()
        {
            if (Skin == null)
                return;

            if (!Skin.IsGrounded() || parachute.activeSelf)
            {
                if (IsBot)
                {
                    Debug.Log("[*&^%$#@!`] Character->KillMeIfIStuck: AutoKill Robot???");
                    TakeDamage(null, 9999);
                    if( parachute != null )
                        parachute.SetActive(false);
                }
            }
        }

        [PunRPC]
        public void RpcDrop()
        {
            if ( IsMine )
                return;

            parachute = Skin.View.transform.Find("SA_Parachute").gameObject;
            StartCoroutine( ParachuteHiddenProc() );

            transform.SetParent(Boot.Transform, false);
            body.isKinematic = true;
            capsule.enabled = true;

        }

        [PunRPC]
        public void RpcSetSkin( string _skin )
        {
            if ( NotMine || NotMasterBot )
            {
                SetSkin(_skin);
                skin.UpdateJacket(false);
            }
        }

        /// <summary>
        /// Changing weapon ends any emote first.
        /// </summary>
        public void NetSetWeapon( string _weaponName )
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);

            RpcSetWeapon( _weaponName );
        }

        [PunRPC]
        public void RpcSetWeapon( string _weaponName )
        {
            if( NotMine || NotMasterBot )
                weapon.SetWeaponName( _weaponName );
        }

        [PunRPC]
        public void RpcMaxHealth( int val ) 
        {
            if( IsMine )
                return;

            syncMaxHealth = val;
            UpdateUIEnemy();
        }

        [PunRPC]
        public void RpcMaxJacket( int val )
        {
            if( IsMine )
                return;

            syncMaxJacket = val;
            UpdateUIEnemy();
        }

        [PunRPC]
        public void RpcHealth( int val ) 
        { 
            if( IsMine )
                return;

            syncHealth = val;
            UpdateUIEnemy();
        }

        [PunRPC]
        public void RpcDeath( int killer )
        {
            Debug.Log("[*&^%$#@!`] Character->RpcDeath starting.....");

            EndEmodji.SafeRaise(this, EventArgs.Empty);

            dead = true;

            if (_uiEnemy != null)
            {
                _uiEnemy.Deactivate();
            }

            if ( capsule != null )
            {
                capsule.enabled = true;
                if ( !grounded )
                {
                    if ( body != null )
                    {
                        body.isKinematic = false;
                        body.useGravity =  true;
                        body.mass = 50f;
                    }
                    StartCoroutine( GroundedDeath() );
                }
                else
                {
                    capsule.enabled = false;
                    body.isKinematic = true;
                }
            }

            if( contextCollider != null )
                contextCollider.enabled = false;

            if (skin != null)
            {
                skin.SetWeapon(AnimWeapon.NoWeapon);
                skin.SetDeath();
            }

            // Subscribers are told about the death before kill credit and NetGame's death
            // handling.
            OnDeath( this, killer);

            if( killer >= 0 )
            {
                Player killerPlayer = Boot.NetGame.Get(killer);
                if (killerPlayer != null)
                {
                    killerPlayer.Character.TakeKill();
                }
            }

            Boot.NetGame.OnCharDeath(this,killer);
        }

        /// <summary>
        /// Calls done after the given number of seconds. A null done is skipped.
        /// </summary>
        IEnumerator Wait( float time, Action done )
        {
            yield return new WaitForSeconds( time );
            if( done != null )
                done();
        }
        
        //////////////////////////////////////////////////////////////////////
        public void Heal( System.Action callback )
        {
            if( data.MedKits <= 0 )
                return;
            
            RpcHeal();

            callback();
        }

        [PunRPC]
        public void RpcHeal()
        {
            if( NotMine || IsBot )
                return;
            
            RpcHealth( data.maxHealth );
            RemoveMedKits(1);

            data.SetHealth( data.maxHealth );
            UpdateUIPlayer();
        }

        [PunRPC]
        public void RpcAddJacket( int val )
        {
            if( IsMine )
                return;

            syncJacket = val;
            UpdateUIEnemy();

            skin.UpdateJacket(syncJacket>0);
        }

        [PunRPC]
        public void RpcSendChatMessage(string message, string nick)
        {
        }

        public void SendChatMessage(string message)
        {
            RpcSendChatMessage(message, Boot.Data.Profile.nick);
        }

        [PunRPC]
        public void RpcSendSystemMessage(string killer, string kill)
        {
        }

        public void SendSystemMessage(string killer, string kill)
        {
            RpcSendSystemMessage(killer, kill);
        }

        /// <summary>
        /// The sum is not clamped, so a negative val lowers the count.
        /// </summary>
        public void AddMedKits( int val )
        {
            data.SetMedKits( data.MedKits + val );
            Boot.UIRoot.Player.SetMedkits( data.MedKits );
        }

        /// <summary>
        /// The new value is clamped to between 0 and MaxJacket. For example, a jacket of 30 with
        /// val −50 and a cap of 100 gives 0, a percentage of 0, and a hidden icon and model. The
        /// clamped value is then passed to RpcAddJacket.
        /// </summary>
        public void AddJacket(int val)
        {
            int v = Mathf.Clamp(data.Jacket + val, 0, MaxJacket);
            data.SetJaket(v);

            float percent = (float)data.Jacket / MaxJacket;

            Boot.UIRoot.Player.UpdateJacketIco(data.Jacket > 0);

            Debug.Log("ADD jacket " + percent + " " + val);
            Boot.UIRoot.Player.SetJaket(percent);

            skin.UpdateJacket(percent>0);

            RpcAddJacket(v);
        }

        public void RemoveMedKits( int val = 1 )
        {
            data.SetMedKits( data.MedKits - val );
            Boot.UIRoot.Player.SetMedkits( data.MedKits );
        }

        /// <summary>
        /// Only the local human character counts kills. Bots and remote copies ignore them.
        /// </summary>
        private void TakeKill()
        {
            if ( NotMine || IsBot )
                return;

            PlayerSelf self = player as PlayerSelf;
            if ( self != null )
            {
                self.IncreaseKills();
            }

            Boot.Achievements.SetAchievements( AchievementType.Kills );
        }

        /// <summary>
        /// The effects run on every copy that receives the hit: the blood spawn, and for the owner
        /// the direction indicator and vibration. Only the owner or the master bot then changes
        /// health. A hit from the same group is ignored before any effect. The jacket absorbs
        /// damage first, and a health of zero hands control to GameModeHandler.
        /// </summary>
        public void TakeDamage(IAttacker attacker, int damage)
        {
            Debug.Log("[*&^%$#@!] TakeDamage: damage="+damage);

            if (IsDead)
                return;

            Vector3 ownerPos;
            if (attacker != null)
            {
                if (attacker.GroupID == GroupID ) 
                    return;

                GameData gameData = Boot.Data.Game;
                // Blood appears at half the capsule's height and points from the victim toward the
                // attacker, with a forward bias added so the direction can't be zero when the two
                // positions match.
                gameData.SpawnFlesh(transform.position + Vector3.up * capsule.height / 2f, (attacker.Pos - Pos + Vector3.forward ).normalized);
            }

            if(IsMine)
            {
                if (attacker != null)
                {
                    ownerPos = attacker.Pos;
                    // Vector3.Angle only gives 0 to 180 degrees. The sign of the cross product's Y
                    // tells left from right, so the indicator gets a signed angle.
                    float angle = Vector3.Angle(transform.forward, ownerPos - Pos);

                    Vector3 cross = Vector3.Cross(ownerPos - Pos, transform.forward);
                    if (cross.y < 0.0f)
                    {
                        angle = -angle;
                    }

                    Boot.UIRoot.DamageDirection.Damage( angle );
                }

                Boot.Vibrator.Vibrate(100);
            }

            // Remote human copies and non-master bot copies stop here. The owner (a human) and the
            // master bot (where NotMine and NotMasterBot are both false) go on to change health.
            if (NotMine || NotMasterBot)
                return;

            if (IsDead)
                return;

            // The jacket takes the whole hit first. With a jacket of 30 and 50 damage, health
            // loses 20 and the jacket becomes 0. With a jacket of 80 and 50 damage, health loses 0
            // and the jacket becomes 30.
            if (data.Jacket > 0)
            {
                int tempDamage = Mathf.Max(0, damage-data.Jacket);
                AddJacket(-damage);
                damage = tempDamage;
            }

            int max = Mathf.Max(0, data.Health - damage);
            Debug.Log("[*&^%$#@!`] TakeDamage: current health="+max);
            data.SetHealth(max);

            UpdateUIPlayer();

            player.OnTakeDamage(attacker);

            if ( max == 0 ) 
            {
                Debug.Log("[*&^%$#@!`] Character->TakeDamage: Health is 0");
                // A zombie dies for good. Anyone else goes to HandleReincarnation, and both
                // handlers are passed to GameModeHandler, which calls one of them.
                System.Action<IAttacker, PlayerData> reaction = !isZombi ? HandleReincarnation : (System.Action<IAttacker, PlayerData>)HandleDead;
                Boot.GameModeHandler.Set( HandleDead, reaction);
                Boot.GameModeHandler.HandleDeath( attacker, data );
            }

            // On the owner this returns at once because the character is its own. For a master bot
            // it updates syncHealth, which is what Health returns for bots.
            RpcHealth(data.Health);
        }

        public    int OwnerId
        {
            get { return photonView.ownerId; }
        }

        public    int ViewId
        {
            // For bots this adds botFakeViewIdOffset to the view ID. The offset value is what
            // group requests, reward matching and kill credit compare. NetHit and RpcHit use the
            // raw viewID instead.
            get { return IsBot ? photonView.viewID + Boot.Data.Game.botSystem.botFakeViewIdOffset : photonView.viewID; }
        }

        public    Vector3 Pos
        {
            get { return transform.position; }
        }

        public    bool IsHostile
        {
            get { return true; }
        }

        public    string Nickname
        {
            get
            {
                // Returns an empty string while the view or its owner is missing.
                if (photonView != null && photonView.owner != null)
                {
                    return photonView.owner.NickName;
                }
                return string.Empty;
            }
        }

        public    TargetType Type
        {
            get
            {
                return TargetType.Character;
            }
        }

        Transform ITarget.transform
        {
            get { return base.transform; }
        }

        Transform IAttacker.transform
        {
            get { return base.transform; }
        }

        /// <summary>
        /// Marks the character dead and gathers its medkits, jacket and each unlocked slot holding
        /// a weapon into a loot list. A non-zombie drops that list into the world. The method then
        /// runs the death handling with the killer ID and removes the body after 60 seconds.
        /// </summary>
        private void HandleDead( IAttacker attacker, PlayerData data )
        {
            Debug.Log("[*&^%$#@!`] Character->HandleDead start....");
            dead = true;

            _uiEnemy.Deactivate();

            List<ItemData> worldItem = new List<ItemData>();
            if (data.MedKits > 0)
                worldItem.Add(new ItemData() { type = ItemType.Medkit, amount = data.MedKits,weapon=string.Empty, name = "Medkits" });

            if (data.Jacket > 0)
                worldItem.Add(new ItemData() { type = ItemType.Jacket, amount = data.Jacket,weapon=string.Empty, name = "Jacket" });

            // Locked or empty slots are skipped. A weapon's amount is the rounds in its clip plus
            // its spare ammo.
            for (int i = 0; i < Data.slots.Count; i++)
            {
                PlayerSlot slot = Data.slots[i];
                if (slot.Locked || slot.LackWeapon)
                    continue;

                worldItem.Add(new ItemData() { type = ItemType.Weapon, amount = slot.Clip + slot.Ammo, weapon = slot.weapon, name = slot.weapon });
            }

            if (!isZombi)
                NetPlayerDrop(worldItem);

            // Same killer ID rule as in RpcDeath: −1 for no attacker, the owner ID for a human, or
            // the offset ViewId for a bot.
            RpcDeath(attacker == null ? -1 : !attacker.IsBot ? attacker.OwnerId : attacker.ViewId);
            Debug.Log("[*&^%$#@!`] HandleDead: killId=" + (attacker == null ? -1 : !attacker.IsBot ? attacker.OwnerId : attacker.ViewId));

            StartCoroutine(DelayedDropChar());
        }

        // Retore zombi for noob charactr
        private void HandleReincarnation( IAttacker attacker, PlayerData data)
        {
            if( !isZombi && attacker!=null)
            {
                dead = true;
                data.SetHealth( data.maxHealth );
                if (IsMine)
                {
                    Boot.NetGame.ResetSelfKills();

                    Boot.UIRoot.HideShiperAim(false);

                    // Let's turn off all the user interface
                    Boot.UIRoot.Equipment.Deactivate();
                    Boot.UIRoot.Battle.SetZombiMode();
                    Boot.UIRoot.Player.SetZombiMode();
                    Boot.NetGame.SelfPlayer.SetThirdPerson();
                }
                UpdateUIPlayer();
                int attackerID = attacker == null ?  -1 : !attacker.IsBot ? attacker.OwnerId : attacker.ViewId;
                RpcChangeGroupID(ViewId, GroupID, attackerID);
            }
        }

        /// <summary>
        /// The body stays in the world for 60 seconds before NetGame removes it.
        /// </summary>
        IEnumerator DelayedDropChar()
        {
            yield return new WaitForSeconds(60f);
            Boot.NetGame.RemoveBody(this);
        }

        public void NetFire()
        {
            RpcFire();
        }

        [PunRPC]
        public void RpcFire()
        {
            Skin.View.GetComponent<CharAudio>().PlayShotAudio();
        }

        bool fp = false;

        /// <summary>
        /// The this == null check uses Unity's test for a destroyed object. The skin is raised by
        /// 2.35 and its view lowered by the same amount, so the model stays where it was while the
        /// skin's pivot sits 2.35 up. That is the point FrameUpdateChar pitches the skin around in
        /// first person.
        /// </summary>
        public void SetFirstPerson()
        {
            if ( this == null )
                return;

            fp = true;
            if ( Skin != null && Skin.Animator != null && Skin.View != null )
            {
                Skin.Animator.SetBool("FP", true);
                Skin.View.GetComponent<SwitchPersonView>().FirstPerson();
                Skin.transform.rotation = Quaternion.identity;
                Skin.transform.localPosition = new Vector3(0, 2.35f, 0);
                Skin.View.transform.localPosition = new Vector3(0, -2.35f, 0);
            }
        }

        /// <summary>
        /// Puts the pivot offset back to zero and keeps only the skin's yaw, removing any pitch
        /// left from first-person mode.
        /// </summary>
        public void SetThirdPerson()
        {
            if ( this == null )
                return;

            fp = false;
            if ( Skin != null && Skin.Animator != null && Skin.View != null )
            {
                Skin.Animator.SetBool("FP", false);
                Skin.View.GetComponent<SwitchPersonView>().ThirdPerson();
                Skin.transform.localPosition = Vector3.zero;
                Skin.transform.rotation = Quaternion.Euler(0, Skin.transform.rotation.eulerAngles.y, 0);
                Skin.View.transform.localPosition = Vector3.zero;
            }
        }

        [PunRPC]
        public void NetReload()
        {
            RpcReload();
        }

        [PunRPC]
        public void RpcReload()
        {
            Skin.View.GetComponent<CharAudio>().PlayReloadAudio();
        }

        public void SendReady()
        {
            RpcReady();
        }

        [PunRPC]
        public void RpcReady()
        {
            if( PhotonNetwork.isMasterClient )
                Boot.Stager.OnCharacterReady( this );
        }

        /// <summary>
        /// The item list is packed into an int array. If the packing gives null, nothing is sent.
        /// </summary>
        public void NetPlayerDrop(List<ItemData> data)
        {
            if( data == null )
                return;

            int[] raw = DataUtils.ItemsDataToRaw(data);
            if( raw != null )
                RpcPlayerDrop(raw);
        }

        [PunRPC]
        public void RpcPlayerDrop(int[] raw)
        {
            if( !IsMaster )
                return;

            GameObject obj = PhotonNetwork.InstantiateSceneObject( "PlayerDrop", transform.position, transform.rotation, 0, null);

            PlayerDrop drop = obj.GetComponent<PlayerDrop>();
            drop.NetWorldItemData(raw);
        }

        public void NetUpdateWorldItem( int viewId, List<ItemData> data )
        {
            if( data == null )
                return;
            
            int[] raw = DataUtils.ItemsDataToRaw(data);
            if( raw != null )
                RpcUpdateWorldItem( viewId, raw );
        }

        [PunRPC]
        public void RpcUpdateWorldItem( int viewId, int[] raw )
        {
            if ( this == null || PhotonNetwork.networkingPeer == null )
                return;

            if( !IsMaster )
                return;

            PhotonView view = PhotonNetwork.networkingPeer.GetPhotonView( viewId );
            if( view == null )
            {
                return;
            }

            IWorldItem item = view.GetComponent<IWorldItem>();
            if( item != null )
            {
                item.NetWorldItemData(raw);
            }
        }

        public void NetRadioDrop()
        {
            RpcRadioDrop();
        }

        [PunRPC]
        public void RpcRadioDrop()
        {
            if( !IsMaster )
                return;

            GameObject obj = PhotonNetwork.InstantiateSceneObject( "RadioDrop", transform.position + Vector3.up * 10000f, transform.rotation, 0, null);

            RadioDrop drop = obj.GetComponent<RadioDrop>();
            drop.NetWorldItemData( DataUtils.ItemsDataToRaw( Boot.Data.Game.radioDrop ) );
            drop.NetRadioDrop( transform.position );
        }

        /// <summary>
        /// Point sets this to enemyBarTime, and Update counts it down to hide the bar again.
        /// </summary>
        float _showUIEnemyTime = 0f;

        /// <summary>
        /// True while the character is moving, and it stops Emodji from starting then.
        /// </summary>
        private bool    _emodjiLock;
        /// <summary>
        /// Records whether first-person view was on when the emote started, so OnEndEmodji can
        /// switch back.
        /// </summary>
        private bool    _fpView = false;
        bool            _activeEmodji = false;

        /// <summary>
        /// Bars are filled as ratios. With the starting int.MaxValue values, health reads 1.0 and
        /// jacket 0. The displayed name is the part of the nickname before the first "##": for
        /// example "abc##123" gives "abc". When there is no "##", or it comes first, the name is
        /// empty.
        /// </summary>
        private void UpdateUIEnemy()
        {
            if( IsMine )
                return;
            
            _uiEnemy.SetHealth( (float)syncHealth / syncMaxHealth);

            float percent = (float)syncJacket / syncMaxJacket;
            _uiEnemy.SetJacketHealth( percent );

            if (player != null && player.Character != null)
            {
                string data = string.Empty;
                if (!string.IsNullOrEmpty(player.Character.Nickname))
                {
                    int index = player.Character.Nickname.IndexOf("##");
                    if (index > 0)
                    {
                        data = player.Character.Nickname.Substring(0, index);
                    }
                }
                _uiEnemy.SetName(data);
            }
        }

        /// <summary>
        /// Runs only for the local human character that has data. Health is shown as Health /
        /// maxHealth and the jacket as Jacket / MaxJacket, and the jacket icon and model are shown
        /// when that ratio is above 0.
        /// </summary>
        private void UpdateUIPlayer()
        {
            if( NotMine || IsBot )
                return;

            if (data == null)
                return;

            Boot.UIRoot.Player.SetHealth( (float)data.Health / data.maxHealth );

            float percent = (float)data.Jacket / MaxJacket;
            Boot.UIRoot.Player.SetJaket( percent );

            bool active = percent>0;
            Boot.UIRoot.Player.UpdateJacketIco(active);
            
            if (skin != null)
            {
                skin.UpdateJacket(active);
            }
        }

        // SKIN
        void SetSkin( string _skin )
        {
            skin.SetSkin( Boot.Data.Game.GetSkin( _skin ) );
        }

        /// <summary>
        /// While in a car the skin is hidden, so animation updates are skipped.
        /// </summary>
        void UpdateSkin()
        {
            if (inCar)
                return;

            skin.UpdateSkin( speed, grounded, doJump );
        }

        /// <summary>
        /// Does nothing before landing. Out of the zone, it applies ZHealth damage with no attacker
        /// at about one-second intervals. The first check comes on the frame after zoneTime drops
        /// below 0, and each check resets it to 1.
        /// </summary>
        void UpdateZone()
        {
            if( !landed )
                return;

            if( zoneTime >= 0f )
                zoneTime -= Time.deltaTime;
            else
            {
                zoneTime = 1f;

                if( !Boot.Stager.IsInZone( transform.position ) )
                    TakeDamage(null,Boot.Stager.ZHealth );
            }
        }

        /// <summary>
        /// Per-frame update for a human character. A dead character does nothing, and one in a car
        /// only updates its weapon. One still seated in the helicopter stops after the zone step.
        /// Otherwise yaw and, in first person, pitch follow the camera, and stick and jump input is
        /// read for Update. The weapon runs only after landing, unless quick testing is on.
        /// </summary>
        public void FrameUpdateChar()
        {
            if (dead)
                return;

            if ( inCar )
            {
                weapon.UpdateWeapon();
                return;
            }

            if( IsMine || IsMasterBot )
            {
                UpdateZone();
            }

            if ( boarded && !dropped )
                return;

            if ( fp )
            {
                transform.rotation = Quaternion.Euler( 0, Boot.CommonCamera.Horizontal, 0 );
                skin.transform.rotation = Quaternion.Euler( -Boot.CommonCamera.Vertical, Boot.CommonCamera.Horizontal, 0 );
            }
            else
            {
                transform.rotation = Quaternion.Euler( 0, Boot.CommonCamera.Horizontal, 0 );
            }

            // move is zeroed at the end of every Update, so this is normally just the normalized
            // stick direction. A zero vector stays zero when normalized.
            move = (move + Boot.UIRoot.Stick.Input).normalized;
            moveVal = Boot.UIRoot.Stick.Val;

            if ( grounded && !doJump && Boot.UIRoot.Battle.JumpPressed )
                doJump = true;
            
            // Speed is measured from the rigidbody, and this is the value sent to the other
            // clients.
            speed = body.velocity.magnitude; 
            UpdateSkin();

            if ( !landed && !Boot.Starter.quickTesting )
                return;

            weapon.UpdateWeapon();

        }

        /// <summary>
        /// The bot version of the frame update, and only the master bot runs it. Speed comes from
        /// the bot logic instead of physics, and move and jump are cleared so Update adds no force
        /// from input.
        /// </summary>
        public void FrameUpdateBotChar( float botSpeed, bool updateWeapon )
        {
            if( NotMasterBot )
                return;

            UpdateZone();

            if( boarded && !dropped )
                return;
           
            speed = botSpeed;

            move = Vector2.zero;
            doJump = false;
            
            UpdateSkin();

            if (updateWeapon)
                weapon.UpdateWeapon();
        }

        /// <summary>
        /// Runs on every copy. It counts down the enemy bar timer, detects ground with a sphere
        /// cast, and handles the landing transition. For living characters it then drives animation
        /// direction and applies the movement, jump and gravity forces, and finally uses up this
        /// frame's input.
        /// </summary>
        public void Update()
        {
            if( _showUIEnemyTime > 0f )
            {
                _showUIEnemyTime -= Time.deltaTime;

                if (!isBot)
                {
                    // For human characters the bar hides after the timer only if they are not
                    // friends of the local player, since friends keep theirs through UpdateGroup.
                    // Bot bars always hide.
                    if (_showUIEnemyTime <= 0f && Boot.NetGame.SelfPlayer != null && (Boot.NetGame.SelfPlayer.Character == null || GroupID != Boot.NetGame.SelfPlayer.Character.GroupID))
                        _uiEnemy.Deactivate();
                }
                else
                {
                    if (_showUIEnemyTime <= 0f)
                        _uiEnemy.Deactivate();
                }
            }

            if ( boarded && !dropped )
                return;

            if ( inCar )
                return;


            prevGrounded = grounded;
            grounded = false;
            groundNormal = Vector3.up;
            RaycastHit hit;
            bool groundPresent;

            if ( !boarded || dropped )
            {
                // The sphere starts one capsule height above the feet and travels capsule height
                // plus groundCheckDistance. For example, with a height of 2 it starts at y+2 and
                // travels 2.01, so it reaches just below the feet.
                groundPresent = Physics.SphereCast( new Vector3( transform.position.x, transform.position.y + capsule.height, transform.position.z ), capsule.radius * ( 1f - shellOffset ), Vector3.down, out hit, capsule.height + groundCheckDistance, Boot.LayersAllButPlayer, QueryTriggerInteraction.Ignore );
                if( groundPresent )
                {
                    // The first ground contact after the drop marks the landing once. For the
                    // local player it also switches the UI to battle mode.
                    if( dropped && !landed )
                    {
                        landed = true;

                        if ( IsMine )
                        {
                            Boot.UIRoot.SetBattle();
                        }

                        player.OnLanded();
                    }

                    grounded = true;
                    groundNormal = hit.normal;
                }
            }

            // Dead characters still update grounded above, because GroundedDeath waits on it, but
            // they skip movement.
            if ( dead )
                return;

            if( !prevGrounded && grounded && jumping )
            {
                jumping = false;
            }

            if (Skin != null)
            {
                // The owner animates from the stick input. Bots walk forward at their speed, and
                // remote humans use a fixed forward direction scaled by the synced speed inside
                // the skin.
                if (IsMine)
                    Skin.SetDirection(move.x*moveVal, move.y*moveVal);
                else if (IsBot)
                    Skin.SetDirection(0, speed);
                else
                    Skin.SetDirection(0, 1);
                    
            }

            Vector3 forvard = ( transform.forward * move.y + transform.right * move.x ).normalized;

            // Any movement ends an emote and blocks a new one. Standing still releases the block.
            if (forvard != Vector3.zero)
            {
                EndEmodji.SafeRaise(this, EventArgs.Empty);
                _emodjiLock = true;
            }
            else
            {
                _emodjiLock = false;
            }

            var walkForce = WalkForce;
            var slopeFactor = slopeCurveModifier.Evaluate(Vector3.Angle(groundNormal, Vector3.up));

            if (body == null)
                return;

            // The force is the direction × 60000 (with the defaults) × the slope factor × stick
            // deflection × deltaTime × the skin's speed factor. On a 45° slope the slope factor
            // halves it.
            Vector3 velocity = forvard * walkForce * slopeFactor * moveVal * Time.deltaTime * skin.SpeedCoeff;
            body.AddForce(velocity );
            if ( grounded )
            {
                if ( doJump )
                {
                    // Vertical velocity is set to zero before the impulse so the jump height
                    // doesn't depend on whether the character was rising or falling.
                    body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                    body.AddForce( Vector3.up * JumpForce );
                    jumping = true;
                    EndEmodji.SafeRaise(this, EventArgs.Empty);
                }
            }
            else
            {
                body.AddForce( Vector3.down * AirGravity * Time.deltaTime);

                // On the first frame after walking off an edge without jumping, a longer probe
                // looks for ground. If the surface is within stickGroundAngle, the velocity is
                // flattened along it so the character follows steps and slopes down instead of
                // launching off them.
                if( prevGrounded && !jumping )
                {
                    bool checkHit = Physics.SphereCast( new Vector3( transform.position.x, transform.position.y + capsule.height, transform.position.z ), capsule.radius * ( 1f - shellOffset ), Vector3.down, out hit, capsule.height + stickGroundDistance, Boot.LayersAllButPlayer, QueryTriggerInteraction.Ignore );
                    if( checkHit && Mathf.Abs( Vector3.Angle( hit.normal, Vector3.up ) ) < stickGroundAngle )
                    {
                        body.velocity = Vector3.ProjectOnPlane( body.velocity, hit.normal );
                    }
                }
            }

            // Input is used once per frame, so a frame without FrameUpdateChar applies no movement
            // and no jump.
            move = Vector2.zero;
            doJump = false;
        }
        
        [PunRPC]
        private void RpcEnterCar()
        {
            if (inCar)
                return;

            inCar = true;

            body.isKinematic = true;
            capsule.enabled = false;
            contextCollider.enabled = false;

            skin.Deactivate();
            UpdateGroup();
        }

        [PunRPC]
        private void RpcLeaveCar( Vector3 position )
        {
            transform.position = position;

            inCar = false;
            ResetBody();
            skin.Activate();

            if (NotBot && weapon != null)
                weapon.ReselectSlot();

            UpdateGroup();
            if (IsMine)
                RpcSetEmodjiId(Boot.Data.Profile.emodji);
        }

        /// <summary>
        /// Makes the body non-kinematic whatever the ownership, and turns both colliders on again.
        /// Each part is skipped if it is missing.
        /// </summary>
        void ResetBody()
        {
            if( body != null)
            {
                body.isKinematic = false;
            }

            if( capsule!=null)
            {
                capsule.enabled = true;
            }

            if ( contextCollider != null )
            {
                contextCollider.enabled = true;
            }
        }

        public IVehicle  ActiveVehicle
        {
            get { return _vehicle; }
        }

        /// <summary>
        /// Ends any emote and points the camera at the vehicle using its config. The character is
        /// then hidden inside the vehicle and the car UI is shown, with the reticle only if the
        /// vehicle asks for it.
        /// </summary>
        public void OnGetInVehicle(IVehicle vehicle)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);

            Debug.Log("ENTER CAR");
            Boot.CameraSetTarget(vehicle.Transform, vehicle.GetConfig());
            _vehicle = vehicle;

            RpcEnterCar();

            Boot.UIRoot.SetCar();
            if( vehicle.IsShowReticle )
                Boot.UIRoot.Battle.ShowReticle();
            else
                Boot.UIRoot.Battle.HideReticle();
        }

        /// <summary>
        /// Forgets the vehicle and returns to battle UI. The character is placed at the vehicle's
        /// exit point if one is active, and person control goes back to the local player.
        /// Exceptions are logged rather than thrown.
        /// </summary>
        public void OnGetOutCar(IVehicle vehicle)
        {
            try
            {
                _vehicles.Remove(vehicle);

                Boot.UIRoot.SetBattle();

                UpdateUIPlayer();
                if (_vehicle != null)
                {
                    RpcLeaveCar(_vehicle.GetOutPos.position);
                }

                _vehicle = null;

                if (Boot.NetGame.SelfPlayer != null)
                {
                    Boot.NetGame.SelfPlayer.SetPersonController();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("## " + e.Message);
            }
        }

        public void InputGetIn( IVehicle vehicle )
        {
            vehicle.GetIn();
        }

        /// <summary>
        /// Leaves the active vehicle at the world origin, or otherwise just turns physics back on.
        /// Every nearby vehicle is then unsubscribed, reset and emptied, and the active vehicle is
        /// reset and emptied as well.
        /// </summary>
        public void ClearCars()
        {
            if (_vehicle != null)
            {
                RpcLeaveCar(Vector3.zero);
            }
            else
            {
                ResetBody();
            }

            foreach (IVehicle v in _vehicles)
            {
                v.OnStateChanged -= Car_OnStateChanged;
                v.Reset();
                v.GetOut();
            }

            _vehicles.Clear();

            if (_vehicle != null)
            {
                _vehicle.Reset();
                _vehicle.GetOut();
            }

            _vehicle = null;
        }

        public void InputGetOut()
        {
            Debug.LogFormat( "CHAR InputGetOut {0} {1} {2} {3}", photonView.owner.NickName, photonView.ownerId, photonView.viewID, IsMaster ? "master" : "client" );
            _vehicle.GetOut();
        }

        // VEHICLES:
        private List<IVehicle> _vehicles = new List<IVehicle>();

        /// <summary>
        /// A vehicle's get-in button is enabled only while that vehicle has no character in it.
        /// </summary>
        private void UpdateCars()
        {
            for (int i = 0; i < _vehicles.Count; i++)
            {
                _vehicles[i].UIGetIn.SetEnabled(_vehicles[i].LackChar);
            }
        }

        private void Car_OnStateChanged(IVehicle vehicle)
        {
            UpdateCars();
        }

        /// <summary>
        /// Only the local, living, non-zombie human character tracks vehicles. A vehicle is added
        /// once, and from then on its state changes refresh the get-in buttons.
        /// </summary>
        private void OnTriggerEnter( Collider other )
        {
            if( NotMine || IsBot ) 
                return;

            if( !CanTakeVehicle() )
                return;

            if (other.attachedRigidbody == null)
                return;

            BaseVehicle vehicle = other.attachedRigidbody.GetComponent<BaseVehicle>();
            if (vehicle == null)
                return;

            if (_vehicles.Contains(vehicle))
                return;

            vehicle.OnStateChanged += Car_OnStateChanged;
            _vehicles.Add(vehicle);

            UpdateCars();
        }

        /// <summary>
        /// Leaving a vehicle's trigger unsubscribes from it, disables its button and drops it from
        /// the list.
        /// </summary>
        private void OnTriggerExit( Collider other )
        {
            if( NotMine || IsBot )   
                return;

            if (other.attachedRigidbody == null)
                return;

            BaseVehicle vehicle = other.attachedRigidbody.GetComponent<BaseVehicle>();
            if ( vehicle == null )
                return;

            if (!_vehicles.Contains(vehicle))
                return;

            vehicle.OnStateChanged -= Car_OnStateChanged;
			vehicle.UIGetIn.SetEnabled(false);
			_vehicles.Remove(vehicle);

            UpdateCars();

            Boot.BrakeManager.ResetHack();
        }

        //TARGET:
        public void Point(Character charWhoAim)
        {
            if (IsDead)
                return;

            _uiEnemy.Activate();
            _showUIEnemyTime = Boot.Data.Game.enemyBarTime;
        }

        public void NetMiss( Vector3 point, Vector3 normal, bool isExplosion)
        {
            RpcMiss( point, normal, isExplosion );
        }

        [PunRPC]
        public void RpcMiss(Vector3 point, Vector3 normal, bool isExplosion)
        {
            if (isExplosion)
                Boot.Data.Game.SpawnExplosion(point, normal);
            else
                Boot.Data.Game.SpawnImpact(point, normal);
        }

        // ATTACKER
        public void NetHit(ITarget target, int damage, bool isExplosion, Vector3 point, Vector3 normal)
        {
            RpcHit(target.transform.GetComponent<PhotonView>().viewID, damage, photonView.viewID, isExplosion, point, normal);
        }

        [PunRPC]
        public void RpcHit(int victimId, int damage, int attackerId, bool isExplosion, Vector3 point, Vector3 normal)
        {
            if (isExplosion) 
                Boot.Data.Game.SpawnExplosion(point, normal);

            PhotonView victimView = PhotonView.Find(victimId);
            if (victimView != null)
            {
                ITarget victim = victimView.GetComponent<ITarget>();

                PhotonView attackerView = PhotonView.Find(attackerId);
                IAttacker attacker = null;
                if (attackerView != null)
                {
                    attacker = attackerView.GetComponent<IAttacker>();
                }

                if( victim != null )
                    victim.TakeDamage(attacker, damage);
            }
        }

        public bool IsCanTriggerSpawnPoint()
        {
            return true;
        }

        /// <summary>
        /// Checks every half second until Update sees ground, then freezes the body and turns off
        /// its collider so the corpse stays where it landed.
        /// </summary>
        IEnumerator GroundedDeath()
        {
            WaitForSeconds waitdeath = new WaitForSeconds( 0.5f );

            while( !grounded )
                yield return waitdeath;

            body.isKinematic = true;
            capsule.enabled = false;
        }
    }
}

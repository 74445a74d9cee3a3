/*
 * Drives one character's weapons: slot choice, ammo, reloading, firing, hit tests and the matching
 * UI, pose, audio and network calls. Init must run first; it binds the character, moves reserve
 * ammo into clips and selects the "Empty" weapon. UpdateWeapon is the per-frame driver. It picks
 * the requested slot, keeps the no-ammo indicator in step, casts the aim ray, scans for melee
 * targets, then advances one of three countdown timers (switching, reloading, shooting).
 * StartSelectSlot begins a switch and DoSelectSlot completes it. StartFire leads to DoFire, which
 * reads the shared hit buffer and the meleeTargets list. OnDespawn undoes Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Battle_Royale {
	public class CharWeapon : BaseObj {
		
		[SerializeField]
		Character character;
		
		/// <summary>
		/// Shared by UpdateRays and every raycast in DoFire; a single query can report at most 8
		/// hits.
		/// </summary>
		RaycastHit[] hits = new RaycastHit[8];
		/// <summary>
		/// Result buffer for the box overlaps in PyramidPlanesOverlap, holding at most 8 colliders
		/// per box.
		/// </summary>
		Collider[] meleeColliders = new Collider[8];
		/// <summary>
		/// Distinct attackable targets found by the latest PyramidPlanesOverlap call; read by
		/// UpdateMeleeAutoFire and by melee DoFire.
		/// </summary>
		List<ITarget> meleeTargets = new List<ITarget>();
		WeaponsData weapons;
		WeaponData data;
        /// <summary>
        /// Weapon that was current before the last SetWeapon call; RemoveWeaponFromSlot switches
        /// back to its slot.
        /// </summary>
        WeaponData _lastData;
		PlayerSlot slot;
		GameObject view;
		
		/// <summary>
		/// SlotType.Unknown after Init until a selection is made; compared against the slot
		/// requested each frame.
		/// </summary>
		SlotType selectedSlot;
		/// <summary>
		/// Slot remembered by HideWeapon so ShowWeapon can return to it.
		/// </summary>
		SlotType hiddenSlot;
		
		/// <summary>
		/// switching, shooting and reloading are countdowns in seconds; a negative value means idle
		/// (Init sets -1), and UpdateWeapon subtracts Time.deltaTime while one is non-negative.
		/// </summary>
		float switching;
		/// <summary>
		/// Time left in a switch before DoSelectSlot swaps the view and pose.
		/// </summary>
		float switchDelay;
		
		float shooting;
        /// <summary>
        /// Time from StartFire until DoFire applies the shot, while shooting covers the whole shot.
        /// </summary>
        float shootDelay;
		
		float reloading;
		
		UIEquipment uiEquipment;
		UISlot uiSlot;
		
		/// <summary>
		/// Cleared each frame in UpdateWeapon, then set by UpdateRays or UpdateMeleeAutoFire when a
		/// hostile target is under aim and the controller setting is non-zero.
		/// </summary>
		bool autoFire;
		
		SettingVar controllerVar;
		/// <summary>
		/// Cached integer of the controller setting, refreshed through its OnChanged event.
		/// </summary>
		int controllerVal;
		
		bool inited;
		
		CharAudio charAudio;
		
		public override int PreSpawn {
			get {
				return 8;
			}
		}
		
		public WeaponData CurrentWeapon {
			get {
				return this.data;
			}
		}
		
		/// <summary>
		/// Whether the ammo checks in UpdateWeapon last switched the no-ammo indicator on, so those
		/// checks call Battle.NoAmmo only when the state flips.
		/// </summary>
		bool noAmmo;
		
		bool IsBot;
		
		/// <summary>
		/// Returns the weapon view to the pool, drops all references and unsubscribes from the
		/// controller setting, so a pooled instance must go through Init again before use.
		/// </summary>
		protected override void OnDespawn () {
			if (this.view != null) {
				Boot.Despawn(this.view);
			}
			this.view = null;
			this.camSlot = null;
			this.slot = null;
			this.data = null;
			this.uiSlot = null;
			this.uiEquipment = null;
			this.weapons = null;
			this.character = null;
			this.controllerVar.OnChanged -= this.UpdateControllerVal;
			this.controllerVar = null;
			this.inited = false;
		}
		
		GunFlash gunFlash;
		
		const float camMaxDist = 10000;
		/// <summary>
		/// The aim ray starts this far in front of the camera; PyramidPlanesOverlap also receives
		/// it as the box depth.
		/// </summary>
		const float camSlotBias = 0.1f;
		Transform camSlot;
		Vector3 camVector;
		/// <summary>
		/// World point the centre aim ray reaches, recomputed by UpdateRays.
		/// </summary>
		Vector3 camPoint;
		int collHits;
		int collIndex;
		
		/// <summary>
		/// Resets all timers to idle, and for the local or master-bot character prepares slots and
		/// UI. It then subscribes to the controller setting, builds the GunFlash and picks up
		/// "Empty", which force-selects that weapon's slot.
		/// </summary>
		public void Init (Character _character) {
			
			this.character = _character;
            IsBot = character.IsBot;
            this.weapons = Boot.Data.Weapons;
			this.uiEquipment = Boot.UIRoot.Equipment;
			
			this.selectedSlot = SlotType.Unknown;
			this.switching = -1;
			this.switchDelay = -1;
			
			this.shooting = -1;
			this.shootDelay = -1;
			
			this.reloading = -1;
			
			// Slot ammo, the equipment UI and the camera slot are set up only for the character we
			// own or the master bot.
			if (this.character.IsMine || this.character.IsMasterBot) {

				this.camSlot = Boot.CamMain.transform;
				
				for (int i = 0; i < this.character.Data.slots.Count; i++) {
					PlayerSlot slot = this.character.Data.slots[i];
					// Every slot starts inactive; StartSelectSlot activates the chosen one.
					slot.SetActive(false);
					
					if (slot.LackWeapon) {
						// The list index is cast to SlotType, so the slot list order has to follow
						// the SlotType values.
						this.uiEquipment.GetPlayerSlot((SlotType)i).SetEmpty();
						
						continue;
					}
					
					WeaponData weaponData = this.weapons.GetWeapon(slot.weapon);
					
					// Fills the clip from reserve: clip 30 with Ammo 100 gives Clip 30 and Ammo
					// 70, while Ammo 12 gives Clip 12 and Ammo 0.
					int clipped = Mathf.Min(weaponData.clip, slot.Ammo);
					
					slot.SetAmmo(slot.Ammo - clipped);
					slot.SetClip(clipped);
					
					if (this.character.NotBot) {
						UISlot uiSlot = this.uiEquipment.GetPlayerSlot(weaponData.slot);
						uiSlot.SetSelected(false);
						uiSlot.SetWeaponIcon(weaponData.View.icon);
						uiSlot.IconWeaponShadow.sprite = weaponData.View.shadowIcon;
						uiSlot.SetAmmo(slot.Clip, slot.Ammo);
					}
				}

                if (this.character.NotBot)
                {
                    // Listeners are cleared first so repeated Init calls do not stack zoom
                    // handlers.
                    Boot.UIRoot.Battle.BtnZoom.onValueChanged.RemoveAllListeners();
                    Boot.UIRoot.Battle.BtnZoom.onValueChanged.AddListener((bool val) =>
                    {
                        Boot.NetGame.SelfPlayer.ChangePersonController();
                    });
                }
            }
			
			this.controllerVar = Settings.Inst.Controller;
			
			this.UpdateControllerVal();
			this.controllerVar.OnChanged += this.UpdateControllerVal;
			
			this.inited = true;
			
			this.charAudio = this.character.Skin.View.GetComponent<CharAudio>();
			
			this.gunFlash = new GunFlash();
			
			this.gunFlash.Init();
			
			this.SetWeapon("Empty");
		}

        /// <summary>
        /// Zooming in moves the camera field of view toward 30, and zooming out restores the
        /// default; both pass a smoothing value of 10.
        /// </summary>
        void UpdateZoom(bool zoom)
        {
            if (zoom)
            {
                Boot.CamMain.SetFovSmoothly(30, 10);
            }
            else
            {
                Boot.CamMain.ResetFovSmoothly(10);
            }
        }
        
        void UpdateControllerVal () {
			this.controllerVal = this.controllerVar.Int;
		}
		
		/// <summary>
		/// Neutral pose with zero body and head offsets and the NoWeapon animation; StartSelectSlot
		/// applies it for the duration of a switch.
		/// </summary>
		public void SetNoWeapon()
        {
            float horizontal = 0f;
            float vertical = 0f;
            AnimWeapon animWeapon = AnimWeapon.NoWeapon;
            this.character.Skin.SetBodyHorizontal(horizontal);
            this.character.Skin.SetBodyVertical(vertical);
            this.character.Skin.SetHeadHorizontal(-horizontal);
            this.character.Skin.SetHeadVertical(-vertical);
            this.character.Skin.SetWeapon(animWeapon);
        }
		
		/// <summary>
		/// Pistols get zero offsets and the Pistol animation; other non-melee weapons get
		/// horizontal 0.6 and their own animation. Melee shows its animation only while the
		/// shooting timer is positive. Head offsets are the negated body offsets, so body 0.6 gives
		/// head -0.6.
		/// </summary>
		void SetWeaponAnim () {
			float horizontal = 0f;
			float vertical = 0f;
			AnimWeapon animWeapon = AnimWeapon.NoWeapon;
			if (this.data != null) {
				if (this.data.mode != WeaponMode.Melee) {
					if (this.data.slot == SlotType.Pistols) {
						vertical = 0f;
						animWeapon = AnimWeapon.Pistol;
					} else {
						horizontal = 0.6f;
						animWeapon = this.data.View.animation;
					}
				} else
                {
                    if (this.shooting > 0f)
                    {
                        animWeapon = this.data.View.animation;
                    }
				}
			}
			this.character.Skin.SetBodyHorizontal(horizontal);
			this.character.Skin.SetBodyVertical(vertical);
			this.character.Skin.SetHeadHorizontal(-horizontal);
			this.character.Skin.SetHeadVertical(-vertical);
			this.character.Skin.SetWeapon(animWeapon);
			this.charAudio.InitWeapon(this.data.View.shotSound, this.data.View.reloadSound, this.data.View.switchSound, this.data.View.noAmmoSound);
			this.charAudio.PlaySwicthWeaponAudio();
		}
		
		/// <summary>
		/// If the current slot is already Empty, this stores Empty and does nothing else.
		/// </summary>
		public void HideWeapon () {
			this.hiddenSlot = this.selectedSlot;
			if (this.hiddenSlot == SlotType.Empty) {
				return;
			}
			this.StartSelectSlot(SlotType.Empty);
		}
		
		/// <summary>
		/// Restores hiddenSlot only while Empty is selected, so a manual switch made after hiding
		/// is kept.
		/// </summary>
		public void ShowWeapon () {
			if (this.selectedSlot == SlotType.Empty) {
				this.StartSelectSlot(this.hiddenSlot);
			}
		}
		
		/// <summary>
		/// Forces a fresh switch to the current slot, restarting the switch timers and re-running
		/// DoSelectSlot.
		/// </summary>
		public void ReselectSlot () {
			if (this.selectedSlot == SlotType.Empty) {
				return;
			}
			this.StartSelectSlot(this.selectedSlot, true);
		}
		
		/// <summary>
		/// Checks run in this order. A running switch blocks unless forced. A locked slot is always
		/// refused, even when forced. A slot without a weapon is refused unless it is Empty.
		/// Reselecting the same slot needs force. An accepted call starts the timers and sends the
		/// weapon name over the network; the view and animation change later in DoSelectSlot.
		/// </summary>
		public void StartSelectSlot (SlotType newSlot, bool force = false) {
			
			if (this.switching > 0 && !force) {
				return;
			}
			if (this.character.Data.slots[(int)newSlot].locked) {
				return;
			}
			if (this.character.Data.slots[(int)newSlot].LackWeapon && newSlot != SlotType.Empty) {
				return;
			}
			if (this.selectedSlot == newSlot && !force) {
				return;
			}
			
			if (this.slot != null) {
				this.slot.SetActive(false);
			}
			
			this.selectedSlot = newSlot;
			this.slot = this.character.Data.slots[(int)newSlot];
			
			this.slot.SetActive(true);
			
			// data changes at once, so CurrentWeapon already reports the new weapon while the
			// switch is still running.
			this.data = this.weapons.GetWeapon(this.slot.weapon);
			
			this.switching = this.weapons.switchTime;
			this.switchDelay = this.weapons.switchDelay;
			
			this.SetNoWeapon();
			
			this.character.NetSetWeapon(this.data.name);

            Boot.UIRoot.Battle.ShowReticle();
        }

        /// <summary>
        /// Keeps the previous weapon in _lastData, then picks up the named weapon with 999 reserve
        /// ammo, which force-selects its slot.
        /// </summary>
        public void SetWeapon(string name)
        {
            _lastData = data;
            
			data = this.weapons.GetWeapon(name);
			this.PickupWeapon(data, 999);
		}
		
		/// <summary>
		/// Swaps the view and pose immediately, bypassing slot state, ammo and the switch timers.
		/// </summary>
		public void SetWeaponName(string weaponName) {
			this.data = this.weapons.GetWeapon(weaponName);
			this.SpawnNewView(this.data);
			this.SetWeaponAnim();
		}
		
		/// <summary>
		/// Returns the old view to the pool and spawns the new prefab under the right hand with the
		/// weapon's offset and rotation, copying the prefab's active state. For weapons with
		/// hasFlush, a child named "GunFlash" supplies the particle system to gunFlash.
		/// </summary>
		void SpawnNewView (WeaponData data) {
			if (this.view != null) {
				Boot.Despawn(this.view);
			}
			
			this.view = Boot.Spawn(this.character.Skin.RightHand, data.View.prefab);
			this.view.transform.localPosition = data.View.offset;
			this.view.transform.localRotation = Quaternion.Euler(data.View.rotation.x, data.View.rotation.y, data.View.rotation.z);
			this.view.gameObject.SetActive(data.View.prefab.activeSelf);

            if (data.hasFlush)
            {
                Transform flash = view.transform.Find("GunFlash");
                if (flash != null)
                {
                    gunFlash.SetFlash(flash.GetComponent<ParticleSystem>());
                }
            }
        }
		
		/// <summary>
		/// Returns the amount PlayerSlot.AddAmmo reports as added; the UI counter is refreshed for
		/// non-bots.
		/// </summary>
		public int AddAmmo (SlotType slot, int ammo) {
			
			PlayerSlot playerSlot = this.character.Data.slots[(int)slot];
			
			int added = playerSlot.AddAmmo(ammo);
			
			if (this.character.NotBot) {
				this.uiEquipment.GetPlayerSlot(slot).SetAmmo(playerSlot.Clip, playerSlot.Ammo);
			}
			
			return added;
		}
		
		/// <summary>
		/// Puts the weapon into the slot given by weaponData.slot, replacing anything already
		/// there. The clip is set to 0 and all ammo goes to reserve, so the first idle update
		/// reloads it. The slot is then force-selected. A missing UI slot returns before that
		/// selection.
		/// </summary>
		public void PickupWeapon (WeaponData weaponData, int ammo) {
			
			if (weaponData == null) {
				return;
			}

            if (this.character == null) {
				return;
			}
			
			if (this.character.Data == null || this.character.Data.slots == null) {
				return;
			}
			
			PlayerSlot playerSlot = this.character.Data.slots[(int)weaponData.slot];
			if (playerSlot == null) {
				return;
			}
			playerSlot.weapon = weaponData.name;
			
			playerSlot.SetClip(0);
			playerSlot.SetAmmo(ammo);
			
			if (this.character.NotBot) {
				UISlot uiSlot = this.uiEquipment.GetPlayerSlot(weaponData.slot);
				
				if (uiSlot == null) {
					return;
				}
				
				if (weaponData.View != null) {
					uiSlot.IconWeaponShadow.sprite = weaponData.View.shadowIcon;
					uiSlot.SetWeaponIcon(weaponData.View.icon);
				}
				uiSlot.SetAmmo(playerSlot.Clip, playerSlot.Ammo);
			}
			
			this.StartSelectSlot(weaponData.slot, true);
		}
		
		/// <summary>
		/// Empties the current weapon's slot of weapon and ammo, then switches back to the slot of
		/// the weapon held before the last SetWeapon, if there was one.
		/// </summary>
		public void RemoveWeaponFromSlot () {
			if (this.data == null) {
				return;
			}
			
			if (this.character == null) {
				return;
			}
			
			if (this.character.Data == null || this.character.Data.slots == null) {
				return;
			}
			
			PlayerSlot playerSlot = this.character.Data.slots[(int)this.data.slot];
			if (playerSlot == null) {
				return;
			}
			playerSlot.weapon = string.Empty;
			
			playerSlot.SetClip(0);
			playerSlot.SetAmmo(0);

            if (_lastData != null)
            {
                StartSelectSlot(_lastData.slot, true);
            }
		}
		
		/// <summary>
		/// Finishes a switch begun by StartSelectSlot. It spawns the view, sets the pose and the
		/// melee animation, and moves the UI highlight from the previous slot to the new one. It
		/// also notifies the skin and loads the weapon's sounds. For the owned character it picks
		/// the scope overlay by weapon name.
		/// </summary>
		void DoSelectSlot () {
			this.SpawnNewView(this.data);
			
			this.SetWeaponAnim();
			
			if (this.data.mode == WeaponMode.Melee) {
				this.character.Skin.SetMelee(this.data.View.meleeAnimation);
			}
			
			if (this.character.NotBot) {
				if (this.uiSlot != null) {
					this.uiSlot.SetSelected(false);
				}
				this.uiSlot = this.uiEquipment.GetPlayerSlot(this.data.slot);
				if (this.uiSlot != null && this.slot != null) {
					this.uiSlot.SetSelected(true);
					this.uiSlot.SetWeaponIcon(this.data.View.icon);
                    this.uiSlot.IconWeaponShadow.sprite = this.data.View.shadowIcon;
                    this.uiSlot.SetAmmo(this.slot.Clip, this.slot.Ammo);
				}
			}
			
			this.character.Skin.ChangeWeapon();
			
			this.charAudio.InitWeapon(this.data.View.shotSound, this.data.View.reloadSound, this.data.View.switchSound, this.data.View.noAmmoSound);
			this.charAudio.PlaySwicthWeaponAudio();
            
            if (character.IsMine)
            {

				if(data.name == "Rifle02" || data.name == "Rifle01")
                {
                    Boot.UIRoot.ShowShiperAim();
                }
                else
                {
                    Boot.UIRoot.HideShiperAim(data.name == "APC" || data.name == "Tank" || data.name == "JeepMachineGun");
                }
            }
        }
		
		/// <summary>
		/// Per-frame update. It applies slot requests, refreshes the no-ammo indicator, recomputes
		/// autoFire and the melee targets, then runs at most one of the switch, reload, shoot or
		/// idle branches.
		/// </summary>
		public void UpdateWeapon () {

            if (this.character == null || this.uiEquipment == null) {
				return;
			}
			
			// Bots take the requested slot from PlayerBot and players take it from the UI; Unknown
			// means no request. A forced selection here restarts a switch that is already running.
			SlotType slotType = (!this.character.NotBot) ? this.character.PlayerBot.SelectedSlot : this.uiEquipment.SelectedPlayerSlot;
			if (slotType != SlotType.Unknown && slotType != this.selectedSlot) {
                this.StartSelectSlot(slotType, true);
			}
			
			if (this.CurrentWeapon != null || this.character.ActiveVehicle != null)
            {
                if (!IsBot && data != null)
				{
                    // Melee and tank weapons never need ammo, so the indicator is cleared;
                    // otherwise it turns on when both reserve and clip are empty while on foot.
                    if (this.data.mode == WeaponMode.Melee || this.data.mode == WeaponMode.Tank)
					{
						if (this.noAmmo)
						{
							this.noAmmo = false;
							Boot.UIRoot.Battle.NoAmmo(false);
						}
					}
					else if (this.slot != null && this.slot.ammo == 0 && this.slot.Clip < 1)
					{
						if (!this.noAmmo && this.character.ActiveVehicle == null)
						{
							this.noAmmo = true;
							Boot.UIRoot.Battle.NoAmmo(true);
						}
					}
					else if (this.noAmmo)
					{
						this.noAmmo = false;
						Boot.UIRoot.Battle.NoAmmo(false);
					}
				}
			}
			
			// With no weapon, or with a vehicle, Empty or Unknown slot, the indicator is switched
			// off on every frame.
			if (!IsBot && (this.CurrentWeapon == null || this.data == null || this.selectedSlot == SlotType.Unknown || this.selectedSlot == SlotType.JeepMachineGun || this.selectedSlot == SlotType.APC || this.selectedSlot == SlotType.Tank || this.selectedSlot == SlotType.Empty))
			{
				this.noAmmo = false;
				Boot.UIRoot.Battle.NoAmmo(false);
			}
			
			// Reset before recomputing, so auto fire lasts only while a target stays under aim.
			this.autoFire = false;
			
			if (this.character.NotBot) {

                this.UpdateRays();
			}
			
			this.UpdateMeleeAutoFire();
			
			// During a switch only switchDelay counts down; when it drops below zero DoSelectSlot
			// runs and switching goes idle. The return blocks reloading and firing for the whole
			// switch.
			if (this.switching >= 0) {
				if (this.switchDelay >= 0) {
					this.switchDelay -= Time.deltaTime;
					if (this.switchDelay < 0) {
						this.DoSelectSlot();
						this.switching = -1;
					}
				}
				return;
			}
			if (this.reloading >= 0) {
				this.reloading -= Time.deltaTime;
				if (this.reloading < 0) {
					this.character.Skin.SetReload(false);
					if (this.slot != null) {
						
						// Refill from combined ammo: clip size 30 with Clip 5 and Ammo 40 gives
						// Clip 30 and Ammo 15, while Clip 5 and Ammo 10 gives Clip 15 and Ammo 0.
						int clipped = Mathf.Min(this.data.clip, this.slot.Ammo + this.slot.Clip);
						
						this.slot.SetAmmo(this.slot.Ammo + this.slot.Clip - clipped);
						this.slot.SetClip(clipped);
						
						if (this.character.NotBot && this.uiSlot != null) {
							this.uiSlot.SetAmmo(this.slot.Clip, this.slot.Ammo);
						}
					}
				}
			} else if (this.shooting >= 0) {
				// DoFire runs once, on the frame shootDelay first falls below zero; shooting keeps
				// counting down and, for melee, restores the idle pose when it ends.
				if (this.shootDelay >= 0) {
					this.shootDelay -= Time.deltaTime;
					if (this.shootDelay < 0) {
						this.DoFire();
					}
				}
				this.shooting -= Time.deltaTime;
				if (this.shooting < 0 && this.data.mode == WeaponMode.Melee) {
					this.SetWeaponAnim();
				}
			} else {
				
				if (this.slot == null && this.character.IsBot)
				{
					return;
				}
				
				if (this.slot == null) {
                    if (!this.character.IsBot)
                    {
                        // Vehicle firing: reloading == -1 means no cooldown has started. A
                        // cooldown that has run below zero allows one shot, and resetting to -1
                        // lets the next idle frame start another cooldown.
                        if (this.character.ActiveVehicle != null && this.character.ActiveVehicle.CanShot)
                        {
                            if (this.reloading == -1)
                            {
                                this.StartReload();
                            }

                            if (this.IsFireTriggeredByPlayer && this.reloading < 0)
                            {
                                this.StartFire();
                                this.reloading = -1;
                            }
                        }
                    }
					// Tries each usable slot in order without force; once one is accepted and
					// switching is positive, the later calls are refused.
					for (int i = 0; i < this.character.Data.slots.Count; i++) {
						PlayerSlot slot = this.character.Data.slots[i];
						if (slot.locked || slot.LackWeapon) {
							continue;
						}
						this.StartSelectSlot((SlotType)i);
					}
				} else {
                    // Priority order: a pending slot change, then melee fire, then an automatic
                    // reload of an empty clip, then a manual reload, then fire, and otherwise the
                    // firing pose is cleared.
                    slotType = (!this.character.NotBot) ? this.character.PlayerBot.SelectedSlot : this.uiEquipment.SelectedPlayerSlot;
					if (slotType != SlotType.Unknown && slotType != this.selectedSlot) {
						this.StartSelectSlot(slotType);
					} else if (this.data.mode == WeaponMode.Melee) {
						if (this.IsFireTriggeredByPlayer) {
							this.StartFire();
						} else {
							this.character.Skin.SetFire(false);
						}
					} else if (this.slot.Clip < 1) {
						if (this.slot.Ammo > 0) {
							this.StartReload();
						} else {
							this.character.Skin.SetFire(false);
						}
					} else if (this.slot.Clip < this.data.clip && this.slot.Ammo > 0 && this.IsReloadTriggeredByPlayer) {
						this.StartReload();
					} else if (this.IsFireTriggeredByPlayer) {
						this.StartFire();
					} else {
						// A player inside a vehicle keeps the firing pose untouched.
						if (this.character.NotBot) {
                            if (this.character.ActiveVehicle == null)
                            {
                                this.character.Skin.SetFire(false);
                            }
                        }
						else
                        {
                            this.character.Skin.SetFire(false);
                        }
					}
				}
				
			}
		}
		
		/// <summary>
		/// Returns the view to the pool when the pool accepts it and destroys it otherwise. It then
		/// destroys every remaining child of the right hand. Destroy takes effect at the end of the
		/// frame, so childCount and GetChild stay stable during the loop.
		/// </summary>
		internal void ResetWeapon () {
			if (this.view != null) {
				if (Boot.CanDespawn(view)) {
					Boot.Despawn (this.view);
				} else {
					Debug.Log (" DESPAWN == " + IsBot);
					Destroy (this.view);
				}
				this.view = null;
			}
			if(character.Skin.RightHand.childCount > 0 && character.Skin.RightHand.childCount > 0)
			{
				for(int i = 0; i<character.Skin.RightHand.childCount; i++)
				{
					Destroy (character.Skin.RightHand.GetChild(i).gameObject);
				}
			}
		}
		
		/// <summary>
		/// For players, fire is the held fire button or the current autoFire.
		/// </summary>
		bool IsFireTriggeredByPlayer {
			get {
				if (this.character.IsBot) {
					return this.character.PlayerBot.FireTriggered;
				}
				return Boot.UIRoot.Battle.FireDown || this.autoFire;
			}
		}
		
		/// <summary>
		/// Bots never reload manually; they reload only when the clip is empty.
		/// </summary>
		bool IsReloadTriggeredByPlayer {
			get {
				if (this.character.IsBot) {
					return false;
				}
				return Boot.UIRoot.Battle.ReloadPressed;
			}
		}
		
		/// <summary>
		/// The countdown starts for every mode, vehicles included, where it acts as a cooldown.
		/// Only firearms play the reload animation and send the network reload.
		/// </summary>
		void StartReload () {
			if (this.data == null) {
				return;
			}
			this.reloading = this.data.reloadTime;
			if (this.data.mode == WeaponMode.Firearm) {
				this.character.Skin.SetReload(true);
				this.character.NetReload();
			}
		}
		
		/// <summary>
		/// Starts a shot: DoFire follows after shotDelay, and shotTime covers the whole shot. Melee
		/// sets the firing pose here, while firearms set it in DoFire.
		/// </summary>
		void StartFire () {

            if (this.character.IsMine)
            {
                Boot.UIRoot.Battle.Fire();
            }

			this.character.NetFire();
			
			if (this.data == null) {
				return;
			}

            this.shootDelay = this.data.shotDelay;
			this.shooting = this.data.shotTime;
			if (this.data.mode == WeaponMode.Melee) {
				this.character.Skin.SetFire(true);
			}
		}

        void UpdateRays()
        {
            // MET: ray from camSlot to world at camMaxDist length (if there are no objects in the way)
            this.camVector = camSlot.forward *  camMaxDist;
            this.camPoint = this.camSlot.position + this.camVector;

            // Hits are walked nearest first. camPoint takes each examined hit other than our own
            // capsule, so it ends where the walk stops: at a non-target collider, at an
            // unattackable target, or at the last hit.
            int hitCount = Physics.RaycastNonAlloc(camSlot.position + camSlot.forward * camSlotBias, this.camVector, this.hits, camMaxDist, ~0, QueryTriggerInteraction.Ignore);

            if (hitCount > 0)
            {
                Utils.SortHitsByDistance(this.hits, hitCount);

                for (int i = 0; i < hitCount; i++)
                {
                    RaycastHit hit = this.hits[i];
                    if (hit.collider != this.character.Capsule)
                    {
                        // MET: ray from camSlot to first obstacle that encountered
                        this.camPoint = hit.point;
                    }

                    ITarget target = Utils.FindTarget(this.character.ViewId, hit.collider);


                    if (target == null)
                    {
                        break;
                    }
                    if (target.IsDead)
                    {
                        continue;
                    }
                    
                    // Every live target crossed is told it is being pointed at, hostile or not.
                    target.Point(this.character);
                    
                    if (!target.IsHostile)
                    {
                        continue;
                    }
                    if (!target.CanBeAttacked(this.character))
                    {
                        break;
                    }

                    if (this.data != null && (
                            this.data.mode == WeaponMode.Firearm
                            || this.data.mode == WeaponMode.Tank
                            || this.data.mode == WeaponMode.JeepMachineGun
                            || this.data.mode == WeaponMode.APC
                        ))
                    {
                        // Auto fire needs the aimed target to be hostile and attackable, a firearm
                        // or vehicle weapon, and a non-zero controller setting.
                        this.autoFire = this.autoFire || this.controllerVal != 0;
						
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds meleeTargets every frame for a melee weapon outside the Empty slot, bots
        /// included, because melee DoFire reads the list. Only players then derive autoFire from a
        /// hostile target in range.
        /// </summary>
        void UpdateMeleeAutoFire () {
			if (this.data == null) {
				return;
			}
			if (this.data.mode != WeaponMode.Melee) {
				return;
			}
			if (this.selectedSlot == SlotType.Empty) {
				return;
			}
			
			this.PyramidPlanesOverlap(this.transform.position, this.transform.forward, this.transform.up, this.data.meleeAngle, this.character.Capsule.height, this.data.maxRange, this.character.Capsule.radius, camSlotBias);
			
			if (this.character.IsBot) {
				return;
			}
			for (int i = 0; i < this.meleeTargets.Count; i++) {
				ITarget target = this.meleeTargets[i];
				target.Point(this.character);
				
				if (!target.IsHostile) {
					continue;
				}
				
				this.autoFire = this.autoFire || this.controllerVal != 0;
			}
		}
		
		/// <summary>
		/// Applies a shot by weapon mode, with damage floored to an integer (12.7 becomes 12).
		/// Melee hits every live, attackable target in meleeTargets.
		/// </summary>
		void DoFire () {
			if (this.data == null) {
				return;
			}
			if (this.data.mode == WeaponMode.Melee) {
				for (int i = 0; i < this.meleeTargets.Count; i++) {
					ITarget target = this.meleeTargets[i];
					if (target == null || target.IsDead) {
						continue;
					}
					if (!target.CanBeAttacked(this.character)) {
						continue;
					}
					
					if (this.character.NotBot) {
						target.Point(this.character);
					}
                    
                    character.NetHit(target, Mathf.FloorToInt(data.damage), this.data.isExplosion, Vector3.zero, Vector3.zero);
				}
			} else if (this.data.mode == WeaponMode.Firearm) {
				if (this.slot == null) {
					return;
				}
				// One DoFire spends one clip round regardless of shotNum; the muzzle flash shows
				// only while rounds remain.
				this.slot.SetClip(this.slot.Clip - 1);

                if (this.slot.Clip != 0)
                {
                    gunFlash.Show();
                }

                this.character.Skin.SetFire(true, slot.type == SlotType.Automatics);
				
                if (this.character.NotBot)
                {
					this.uiSlot.SetAmmo(this.slot.Clip, this.slot.Ammo);

					Vector3 aimDirection = (this.camPoint - this.character.Skin.RightHand.position).normalized;
                    Quaternion aimRotation = Quaternion.LookRotation(aimDirection);
                    for (int i = 0; i < this.data.shotNum; i++)
                    {
                        // Each of the shotNum rays leaves from the screen centre. The nearest
                        // non-target collider yields a NetMiss at its point and ends that ray,
                        // dead or unattackable targets are passed over, and the first valid target
                        // is hit.
                        Ray ray = Boot.CamMain.Cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
                        Vector3 weaponSpreadDirection = ray.direction;

                        int hitCount = Physics.RaycastNonAlloc(ray.origin, weaponSpreadDirection, this.hits, this.data.maxRange, ~0, QueryTriggerInteraction.Ignore);
                        
                        if (hitCount > 0)
                        {
							Utils.SortHitsByDistance(this.hits, hitCount);
							
							for (int j = 0; j < hitCount; j++) {
								RaycastHit hit = this.hits[j];
								
								ITarget target = Utils.FindTarget(this.character.ViewId, hit.collider);
								
								if (target == null) {
									this.character.NetMiss(hit.point, hit.normal, this.data.isExplosion);
									break;
								}
								if (target.IsDead) {
									continue;
								}
								if (!target.CanBeAttacked(this.character)) {
									continue;
								}
								
								target.Point(this.character);
								
                                character.NetHit(target, Mathf.FloorToInt(data.damage), this.data.isExplosion, Vector3.zero, Vector3.zero);

								
								break;
							}
                        }
                    }
				} else {
					for (int i = 0; i < this.data.shotNum; i++)
					{
						// A bot ray is cast only when PlayerBot reports it is hitting its target;
						// it runs from the right hand along TargetDir and, unlike the player path,
						// stops at an unattackable target.
						if (this.character.PlayerBot.HittingTarget())
						{
							int hitCount = Physics.RaycastNonAlloc(this.character.Skin.RightHand.position,
								this.character.PlayerBot.TargetDir(), this.hits,
								this.data.maxRange, ~0, QueryTriggerInteraction.Ignore);
							Utils.SortHitsByDistance(this.hits, hitCount);
							for (int j = 0; j < hitCount; j++)
							{
								RaycastHit hit = this.hits[j];
								
								ITarget target = Utils.FindTarget(this.character.ViewId, hit.collider);
								
								if (target == null)
								{
									this.character.NetMiss(hit.point, hit.normal, this.data.isExplosion);
									break;
								}
								if (target.IsDead)
								{
									continue;
								}
								if (!target.CanBeAttacked(this.character))
								{
									break;
								}
								
								this.character.NetHit(target, Mathf.FloorToInt(this.data.damage), this.data.isExplosion, Vector3.zero, Vector3.zero);
								break;
							}
						}
					}
				}
				
				// When clip and reserve are both empty, the weapon name is cleared from the slot.
				if (this.slot.Clip < 1 && this.slot.Ammo == 0) {
					this.slot.weapon = string.Empty;
				}
			} else if (this.data.mode == WeaponMode.Tank || this.data.mode == WeaponMode.APC || this.data.mode == WeaponMode.JeepMachineGun) {
				// Vehicle weapons fire only for a player who is in a vehicle. Targets are resolved
				// against the vehicle's ViewId and must also resolve against the character's own
				// ViewId.
				if (this.character.NotBot) {
					if (this.character.ActiveVehicle == null)
					{
						return;
					}
					this.character.ActiveVehicle.DoFire();
					for (int i = 0; i < this.data.shotNum; i++) {
						Ray ray = Boot.CamMain.Cam.ViewportPointToRay (new Vector3 (0.5f, 0.5f, 0f));
						Vector3 aa = ray.direction;
						
						int hitCount = Physics.RaycastNonAlloc(ray.origin, aa, this.hits, this.data.maxRange, ~0, QueryTriggerInteraction.Ignore);
						
						if (hitCount > 0) {
							Utils.SortHitsByDistance(this.hits, hitCount);
							for (int j = 0; j < hitCount; j++) {
								RaycastHit hit = this.hits[j];
								
								ITarget target = Utils.FindTarget(this.character.ActiveVehicle.ViewId, hit.collider);
								
								if (target == null) {
									this.character.NetMiss(hit.point, hit.normal, this.data.isExplosion);
									break;
								}
								
								ITarget enemy = Utils.FindTarget(this.character.ViewId, hit.collider);
								
								if (enemy == null) { break; }
								
								if (target.IsDead) {
									continue;
								}
                                
								// A plane through the gun position with GunForward as its normal;
								// GetSide is true for points in front of the gun, and only those
								// targets take damage, with the hit point and normal passed on.
								Plane plane = new Plane(this.character.ActiveVehicle.GunForward, this.character.ActiveVehicle.GunPosition);
								bool inSide = plane.GetSide(target.transform.position);
								if (inSide) {
									if (!target.CanBeAttacked(this.character)) {
										break;
									}
									target.Point(this.character);
                                character.NetHit(target, Mathf.FloorToInt(this.data.damage), this.data.isExplosion, hit.point, hit.normal);
                                break;
									
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Approximates a wedge in front of basePos with a row of boxes spaced planeStep apart up
		/// to depth. Each box is centred at half of height, and its half-width grows as dist times
		/// tan(angle/2). For example, angle 90, step 0.5 and depth 2 give 4 boxes with half-widths
		/// 0.5, 1, 1.5 and 2. Each attackable target is kept once.
		/// </summary>
		public void PyramidPlanesOverlap (Vector3 basePos, Vector3 dir, Vector3 axis, float angle, float height, float depth, float planeStep, float planeDepth) {
			this.meleeTargets.Clear();
			
			dir = dir.normalized;
			
			Quaternion rot = Quaternion.LookRotation(dir, axis);
			
			float hh = height / 2f;
			float hd = planeDepth / 2f;
			
			Vector3 start = basePos + axis * height / 2f;
			
			float a = angle / 2f;
			
			// Converts the half-angle from degrees to radians for Mathf.Tan.
			float ar = 0.01745329251994329576923690768489f * a;
			
			// A depth below planeStep gives a count of 0, so no boxes are tested and meleeTargets
			// stays empty.
			int count = Mathf.FloorToInt(depth / planeStep);
			
			for (int i = 1; i <= count; i++) {
				
				float dist = planeStep * i;
				
				float hw = dist * Mathf.Tan(ar);
				
				Vector3 pos = start + dir * dist;
				
				int countTargets = Physics.OverlapBoxNonAlloc(pos, new Vector3(hw, hh, hd), this.meleeColliders, rot, ~0, QueryTriggerInteraction.Ignore);
				
				for (int j = 0; j < countTargets; j++) {
					
					ITarget target = Utils.FindTarget(this.character.ViewId, this.meleeColliders[j]);
					
					if (target == null) {
						continue;
					}
					
					if (this.meleeTargets.Contains(target)) {
						continue;
					}
					
					if (!target.CanBeAttacked(this.character)) {
						continue;
					}
					
					this.meleeTargets.Add(target);
				}
			}
		}
	}
}

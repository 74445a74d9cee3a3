/*
 * Drives the in-battle touch HUD: a set of flags (battle, parachute, emoji, car, sniper, zombie)
 * plus the controller setting and the profile's radio count decide which buttons show, and every
 * setter funnels into UpdateState to redraw them. Button presses are latched into private flags by
 * event handlers and copied into the public input properties by UpdateInput, which then clears the
 * latches, so each press is seen by exactly one UpdateInput call. A drag that begins while the
 * active fire button is held keeps FireDown true and feeds incremental drag deltas to the camera
 * rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Battle_Royale {

	public class UIBattle : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler  {

		[SerializeField]
		private Image iconNoRadio;
		[SerializeField]
		private ButtonAdvanced btnRadio;
		[SerializeField]
		private GameObject radioConsumable;
		[SerializeField]
		private Text textRadio;
		[SerializeField]
		private ButtonAdvanced btnJump;
		[SerializeField]
		private ButtonAdvanced btnReload;
		[SerializeField]
		private ButtonAdvanced btnParachute;
		[SerializeField]
		private ButtonAdvanced btnJumpBig;
		[SerializeField]
		private ButtonAdvanced btnFire;
		[SerializeField]
		private ButtonAdvanced btnEmodji;
		[SerializeField]
		private Toggle btnZoom;
		[SerializeField]
		private Image reticle;
		[SerializeField]
		private RectTransform movingAnchor;
		[SerializeField]
		private ButtonAdvanced btnGetOut;
		[SerializeField]
		private GameObject noAmmo;

		[SerializeField]
		private ReticleScale _rectileScale;

        /// <summary>
        /// Vertical shift of movingAnchor applied by UpdateState whenever the controller setting is
        /// not classic (Int != 0); classic mode puts the anchor back at 0.
        /// </summary>
        [SerializeField]
		private float autoModeOffset = -70;
		
		public ButtonAdvanced BtnRadio{
			get { return btnRadio; }
		}


		public ButtonAdvanced BtnParachute{
			get { return btnParachute; }
		}

		public ButtonAdvanced BtnEmodji{
			get { return btnEmodji; }
		}

		public Toggle BtnZoom{
			get { return btnZoom; }
		}

		public event EventHandler OnFireDown;
		
		public event EventHandler OnFireUp;


		/// <summary>
		/// Latched by the button OnDown handlers and consumed by UpdateInput; a press arriving
		/// between two UpdateInput calls is reported once.
		/// </summary>
		private bool jump = false;
		private bool reload = false;
		
		public bool SprintDown{ get; private set; }
		public bool JumpPressed{ get; private set; }
		public bool ReloadPressed{ get; private set; }
		public bool FireDown{ get; private set; }

		private bool showBattle = false;
		private bool showParachute = false;
		private bool showEmodji = false;
		private bool showCar = false;
		private SettingVar controllerVar;
		private RectTransform rectTransform;
		private Vector3 prevDrag;
		/// <summary>
		/// True only for a drag that started while the active fire button was held; OnEndDrag
		/// clears it.
		/// </summary>
		private bool dragFire;
		private Profile profile;

		/// <summary>
		/// Clears zombie mode so the next activation starts with the normal radio, reload and zoom
		/// buttons.
		/// </summary>
		public override void Deactivate ()
		{
			_zombiMode = false;
			base.Deactivate ();
		}

		/// <summary>
		/// All handlers and subscriptions are attached here, and profile is assigned before the
		/// closing UpdateState call because UpdateState reads profile.radios.
		/// </summary>
		protected override void OnSpawn ()
		{
			rectTransform = transform as RectTransform;

			btnJump.OnDown += (b) => jump = true;
			btnReload.OnDown += (b) => reload = true;
			btnJumpBig.OnDown += (b) => jump = true;
			// Leaving a vehicle goes straight to the local player's character rather than through
			// the latched input flags.
			btnGetOut.OnDown += (b) => Boot.NetGame.SelfPlayer.Character.InputGetOut();
			
			btnFire.OnDown += (b) => OnFireDown.SafeRaise(this, EventArgs.Empty);
			btnFire.OnUp += (b) => OnFireUp.SafeRaise(this, EventArgs.Empty);

			btnEmodji.OnClick += (b) =>  Emodji();  
			controllerVar = Settings.Inst.Controller;
			controllerVar.OnChanged += () => UpdateState();
			showBattle = false;
			showParachute = false;
			showEmodji = true;

			profile = Boot.Data.Profile;
			Boot.Data.OnRadiosChanged += UpdateState;

			UpdateState();
		}

		private void Emodji()
		{
			Boot.NetGame.SelfPlayer.Character.StartEmodji.SafeRaise(this, EventArgs.Empty);	
		}

		/// <summary>
		/// Pulses the reticle scale on each shot, except in sniper mode where the reticle stays
		/// hidden.
		/// </summary>
		public void Fire(){
			if(!_isSniperMode){
				_rectileScale.Scale();
			}
		}

		public void SetBattle(bool val){
			showBattle = val;
			UpdateState();
		}
		
		public void SetEmodji(bool val){
			showEmodji = val;
			UpdateState();
		}

		public void SetParachute(bool val){
			showParachute = val;
			UpdateState();
		}	

		public void SetCar(bool val){
			showCar = val;
			UpdateState();
		}

		/// <summary>
		/// Controller setting Int 0 means classic layout; any other value is treated as auto mode.
		/// </summary>
		public bool IsInAutoMode{
			get{ return controllerVar.Int != 0;}
		}

		public bool IsInClassicMode{
			get{ return controllerVar.Int == 0;}
		}

		/// <summary>
		/// UpdateState turns this indicator off on every call, so after any state change
		/// NoAmmo(true) has to be called again.
		/// </summary>
		public void NoAmmo(bool val){
			noAmmo.SetActive(val);
		}


		public void ShowReticle(bool isShow){
			if(isShow){
				ShowReticle();
			}else{
				HideReticle();
			}
		}

		/// <summary>
		/// Sniper mode suppresses showing; hiding always applies.
		/// </summary>
		public void ShowReticle(){
			if(!_isSniperMode){
				_rectileScale.gameObject.SetActive(true);
			}
		}

		public void HideReticle(){
			_rectileScale.gameObject.SetActive(false);
		}

		internal void SetReticleColor(bool isRed)
		{
			_rectileScale.SetColor(isRed);
		}

		private bool _isSniperMode;

		private bool _zombiMode;

		public void SetModeSniper(bool isSniperMode)
		{ 
			_isSniperMode = isSniperMode;
			if (_isSniperMode)
			{
				HideReticle();
			}
			UpdateState();
		}

		public void SetZombiMode ()
		{
			_zombiMode = true;
			UpdateState ();
		}

		public void ResetZombiMode ()
		{
			_zombiMode = false;
			UpdateState ();
		}

		/// <summary>
		/// Recomputes every HUD element from the flags. Radio example: showBattle true, not zombie,
		/// radios 0 shows iconNoRadio and hides the radio button and consumable; radios 3 does the
		/// reverse, and the label reads "3" either way.
		/// </summary>
		public void UpdateState(){
			
			reticle.gameObject.SetActive(false);
			iconNoRadio.gameObject.SetActive(showBattle && profile.radios <= 0 && !_zombiMode);
			bool radiosGO = showBattle && profile.radios > 0 && !_zombiMode;
			btnRadio.gameObject.SetActive(radiosGO);
			radioConsumable.gameObject.SetActive(radiosGO);
			textRadio.text = profile.radios.ToString();
			
			// Classic mode (Int 0) gets the small jump button, auto mode the big one, never both.
			btnJump.gameObject.SetActive(showBattle && controllerVar.Int == 0);
			btnJumpBig.gameObject.SetActive(showBattle && controllerVar.Int != 0);

			var carGun = false;

			// A vehicle that can shoot makes the fire UI available even when showBattle is false;
			// each link is null-checked because no player, character or vehicle may exist yet.
			if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null &&
				Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null && Boot.NetGame.SelfPlayer.Character.ActiveVehicle.CanShot)
			{
				carGun = true;
			}

			// Fire buttons appear only in classic mode; in auto mode they stay hidden even when
			// carGun is true.
			var isAbleFireByUI = (showBattle || carGun) && controllerVar.Int == 0;
			
			Boot.UIRoot.SniperAim.ButtonFire.gameObject.SetActive(isAbleFireByUI);

			ShowReticle(showBattle);

			// In sniper mode the sniper aim's own fire button replaces btnFire.
			btnFire.gameObject.SetActive(isAbleFireByUI && !_isSniperMode);
			
			btnReload.gameObject.SetActive(showBattle && !_zombiMode);
			
			btnParachute.gameObject.SetActive(showParachute);
		
			btnZoom.gameObject.SetActive(showBattle && !_isSniperMode && !_zombiMode);

			btnGetOut.gameObject.SetActive(showCar);

			btnEmodji.gameObject.SetActive (showEmodji);
			
			noAmmo.SetActive(false);
			
			movingAnchor.anchoredPosition = new Vector2(0, IsInClassicMode? 0 : autoModeOffset);
		}
		
		/// <summary>
		/// Meant to be called once per input tick: copies the latched presses to the public
		/// properties, then resets the latches. FireDown reads the sniper aim's button when that
		/// view is active, otherwise btnFire, and also stays true during a fire drag.
		/// </summary>
		public void UpdateInput(){
			JumpPressed = jump;
			ReloadPressed = reload;
			if (Boot.UIRoot.SniperAim.gameObject.activeSelf)
			{
				FireDown = Boot.UIRoot.SniperAim.ButtonFire.IsDown || dragFire;
			}else{
				FireDown = btnFire.IsDown || dragFire;
			}
			
			SprintDown = false;

			jump = false;
			reload = false;
		}

		public void OnBeginDrag (PointerEventData eventData)
		{
			// Chooses the same fire button that UpdateInput reads, so a drag only counts when it
			// starts on the button that is currently live.
			if (Boot.UIRoot.SniperAim.gameObject.activeSelf)
			{
				dragFire = Boot.UIRoot.SniperAim.ButtonFire.IsDown;
			}
			else
			{
				dragFire = btnFire.IsDown;
			}

			prevDrag = Utils.GetDragWorldPos(rectTransform, eventData);
		}

		public void OnDrag (PointerEventData eventData)
		{
			if(dragFire == false)
				return;

			// Sends the change since the last drag event, not since the drag began, because
			// prevDrag is advanced after each call.
			var pos = Utils.GetDragWorldPos(rectTransform, eventData);
			Boot.UIRoot.Rotate.AddDrag(new Vector2(pos.x - prevDrag.x, pos.y - prevDrag.y));
			prevDrag = pos;
		}
		
		public void OnEndDrag (PointerEventData eventData)
		{
			dragFire = false;
		}
	}

}

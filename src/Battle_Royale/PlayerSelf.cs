/*
 * The local player's Player. It keeps a kill count that is mirrored to the match UI, and a first-
 * or third-person choice that is applied to the camera, the character and the skin. It also
 * switches UI states when a character is set, when the player enters a helicopter, on a drop and
 * on death. Each frame it drives battle and equipment input, the camera and the character update.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class PlayerSelf : Player
	{
		private int kills;
	    /// <summary>
	    /// The chosen view mode survives character changes and is reapplied by SetPersonController.
	    /// It is reset to third person on spawn and on deinit.
	    /// </summary>
	    private bool firstPerson;

        public override bool IsSelf
        {
            get
            {
                return true;
            }
        }

        public int Kills
        {
            get
            {
                return kills;
            }
        }


	    public void ResetKills()
	    {
	        kills = 0;
	    }

	    public bool IsFirstPersonMode
	    {
	        get
	        {
	            return firstPerson;
	        }
	    }

		protected override void OnSpawn()
		{
			ResetKills();
		    Boot.UIRoot.Match.SetVictims(kills);
            firstPerson = false;
		}

        protected override void OnSetChar()
        {
            SetPersonController();

            // With quickTesting the UI goes straight to battle; otherwise it shows the waiting
            // state.
            if (Boot.Starter.quickTesting)
            {
                Boot.UIRoot.SetBattle();
            }
            else
            {
                Boot.UIRoot.SetWait();
            }

            // SendReady is called only after the camera and the UI have been set up for the new
            // character.
            _character.SendReady();
        }

        public void SetFirstPerson()
        {
            // The camera and model change only when both the character and its skin exist. The
            // flag is stored either way, so the mode is applied later.
            if(_character != null && _character.Skin != null)
            {
                Boot.CameraSetTarget(_character.transform, Boot.CameraFPConfig);

                _character.SetFirstPerson();

                _character.Skin.SetFP(true);
            }

            firstPerson = true; 
        }

        public void SetThirdPerson()
        {
            if (_character != null && _character.Skin != null)
            {
                Boot.CameraSetTarget(_character.transform, Boot.CameraCharConfig);

                _character.SetThirdPerson();

                _character.Skin.SetFP(false);
            }
            
            firstPerson = false;
        }

        /// <summary>
        /// SetPerson applies an explicit mode, SetPersonController reapplies the stored one, and
        /// ChangePersonController toggles it.
        /// </summary>
        public void SetPerson(bool firstPerson)
        {
            if (firstPerson)
                SetFirstPerson();
            else
                SetThirdPerson();
        }

        public void SetPersonController()
        {
            if (firstPerson)
            {
                SetFirstPerson();
            }
            else
            {
                SetThirdPerson();
            }
        }

        public void ChangePersonController()
        {
            if (firstPerson)
            {
                SetThirdPerson();
            }
            else
            {
                SetFirstPerson();
            }
        }

        public void EnterHeli(Transform heli, Transform seat)
        {
            _character.EnterHeli(seat);
            Boot.CameraSetTarget(heli, Boot.CameraHeliConfig);
            Boot.UIRoot.SetChopper();
        }

        public void HeliDrop(Transform drop)
        {
            _character.HeliDrop(drop);

            // This replaces the helicopter camera set in EnterHeli with the stored first- or
            // third-person view.
            SetPersonController();

            // A zombie character gets the drop UI, all weapons locked, and only the "Zombi" melee
            // weapon at index 0.
            if(this.Character.IsZombi == true)
            {
                Boot.UIRoot.SetDrop();

                this.Character.LockAllWeapon();
                this.Character.SetWeapon(SlotType.Melees, 0, "Zombi");
            }
        }

        protected override void OnDropChar()
        {
            // NullTransform stands in for the dropped character, so the camera never receives a
            // null target.
            Boot.CommonCamera.SetTarget(NullTransform.Transform, null);
        }

        protected override void OnDeinit()
        {
            ResetKills();
            Boot.UIRoot.Match.SetVictims(kills);
            firstPerson = false;
        }

        protected override void OnDeath(int killer)
        {
            // A killer id of 0 or more switches the camera to the killer's character. A negative
            // id, such as -1, leaves the camera where it is, and the observer UI is shown in both
            // cases.
            if (killer >= 0)
            {
                var player = Boot.NetGame.Get(killer);

                var character = player.Character;
                Boot.CommonCamera.SetTarget(character.transform, Boot.CameraCharConfig);
            }
            Boot.UIRoot.SetObserver();
        }

        public void IncreaseKills()
        {
            // The leaderboard "kills" statistic rises by 1 before the local count and the UI are
            // updated.
            Boot.LeaderboardManager.UpdatePlayerStatistics(1, "kills");
            kills++;
            Boot.UIRoot.Match.SetVictims(kills);
		}

        protected override void OnFrameUpdate()
		{
            Boot.UIRoot.Battle.UpdateInput();
            Boot.UIRoot.Equipment.UpdateInput();

            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.UpdateCam();
            }

            _character.FrameUpdateChar();
		}
	}
}

/*
 * Links a controller object to a Character. SetChar parents this object under the character,
 * subscribes to its death event, initializes it and then calls the OnSetChar hook. DropChar calls
 * OnDropChar, unsubscribes and clears the link. Deinit runs on despawn and clears the character's
 * cars before dropping it. Update forwards to OnFrameUpdate only while a character is held, and
 * subclasses override the empty hooks.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class Player : BaseObj
	{
        [SerializeField] protected Character _character;
 
        protected bool hasChar;
        private int ownerId;

        public virtual bool IsSelf
        {
            get
            {
                return false;
            }
        }

        public Character Character
        {
            get
            {
                return _character;
            }
        }

        public virtual string PlayerName
        {
            get
            {
                return _character.Nickname;
            }
        }

        public int OwnerId
        {
            get
            {
                return ownerId;
            }
        }

        public bool HasCharacter
        {
            get
            {
                return hasChar;
            }
        }

        public virtual BotState BotState
        {
            get
            {
                return BotState.Disabled;
            }
        }

        public virtual void SetChar(Character character)
        {
            _character = character;
            ownerId = _character.OwnerId;
            // With worldPositionStays false, this object takes the character's local origin and
            // then moves with it.
            transform.SetParent(_character.transform, false);
            // DropChar removes this handler again, so death events stop once the character is
            // dropped.
            _character.OnDeath += Character_OnDeath;
            _character.Init(this);
            hasChar = true;
            // OnSetChar runs last, after hasChar is true, so overrides can already use _character.
            OnSetChar();
        }

        public void DropChar()
        {
            if (!hasChar)
            {
                return;
            }

            // The hook runs before the fields are cleared, so overrides still see the character.
            OnDropChar();

            _character.OnDeath -= Character_OnDeath;

            var bot = this as BotPlayer;
            bot?.SetState(BotState.Disabled);

            _character = null;
            // -1 marks that no character owner is linked.
            ownerId = -1;
            hasChar = false;
        }

        public void Deinit()
        {
            // This checks _character itself rather than hasChar. DropChar below returns early when
            // nothing is held.
            if (_character != null)
            {
                _character.ClearCars();

                if (_character.IsMine)
                {
                    Boot.CommonCamera.DeactivatePseudoFog();
                }
            }

            DropChar();

            OnDeinit();
        }

        protected override void OnDespawn()
        {
            Deinit();
        }

        private void Character_OnDeath(Character character, int killer)
        {
            OnDeath(killer);
        }

        private void Update()
        {
            // Nothing runs per frame until SetChar has linked a character.
            if (!hasChar)
            {
                return;
            }

            OnFrameUpdate();
        }

        protected virtual void OnSetChar()
		{
		}

        protected virtual void OnDropChar()
        {
        }

        protected virtual void OnDeinit()
        {
        }

        protected virtual void OnDeath(int killer)
		{
		}

        protected virtual void OnFrameUpdate()
        {
        }

        public virtual void OnLanded()
        {
        }

        public virtual void OnHeliLaunched()
        {
        }

		public virtual void OnTakeDamage(IAttacker attacker)
		{
		}
	}
}

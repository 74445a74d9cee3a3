/*
 * Spawns a character's skin model under this object and drives its animations. SetSkin despawns
 * any previous model, spawns the new one, finds the hand and chest bones and attaches a hidden
 * jacket. SetDeath turns off the guarded setters until the next SetSkin. UpdateSkin takes movement
 * state and writes only the values that changed since its last call, together with the shoot and
 * reload flags set through SetShoot, SetAvtoShoot and SetReloadVal. Most parameters go to the
 * model's Animator; speed also goes to the Animator on this object, and the FP flag goes only
 * there.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CharSkin : BaseObj
    {
        private SkinData skin;
        private GameObject view;
        /// <summary>
        /// Animator on the spawned model, exposed as Animator; the animator field below is the one
        /// on this object.
        /// </summary>
        private Animator animatorView;
        private Animator animator;
        private Transform leftHand;
        private Transform rightHand;

        private bool shoot;
        private bool avtoShoot;
        private bool reload;

        public override int PreSpawn { get { return 8; } }

        public GameObject View { get { return view; } }

        public Animator Animator { get { return animatorView; } }

        public Transform LeftHand { get { return leftHand; } }

        public Transform RightHand { get { return rightHand; } }

        private Transform _jacketParent;
        private CharacterJacket _jacket;

        public bool Shoot { get { return shoot; } }

        public void SetShoot(bool val) { shoot = val; }

        public bool AvtoShoot { get { return avtoShoot; } }

        public void SetAvtoShoot(bool val) { avtoShoot = val; }

        public bool Reload { get { return reload; } }

        public void SetReloadVal(bool val) { reload = val; }

        public float SpeedCoeff
        {
            get
            {
                // Movement multiplier taken from the skin's speedBonus, or 1 when no skin is set.
                if (skin != null) return skin.speedBonus;
                return 1f;
            }
        }

        protected override void OnDespawn()
        {
            DisposeSkin();
        }

        private void DisposeSkin()
        {
            // The jacket is despawned even when no skin is set; the rest of the teardown runs only
            // for an existing skin.
            if(_jacket != null)
            {
                _jacket.Despawn();
                _jacket = null;
            }

            if (skin == null) return;

            leftHand = null;
            rightHand = null;
            animator = null;
            Boot.Despawn(view);
            view = null;
            skin = null;
            shoot = false;
            avtoShoot = false;
            reload = false;
            // Zeroing the caches means the next UpdateSkin writes only the values that differ from
            // false and 0.
            ResetStates();
        }

        private void ResetStates()
        {
            _lastGrounded = false;
            _lastJump = false;
            _lastSpeed = 0f;
            _lastReload = false;
            _lastAvtoShoot = false;
            _lastShoot = false;
        }

        public void SetSkin(SkinData _skin)
        {
            // Any previous model and jacket are despawned first, so calling SetSkin again replaces
            // the model.
            DisposeSkin();

            skin = _skin;
            view = Boot.Spawn(transform, skin.prefab);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            view.transform.localPosition = Vector3.zero;
            view.transform.localRotation = Quaternion.identity;

            //Third Person
            var spv = view.GetComponent<SwitchPersonView>();
            if (spv != null)
            {
                spv.ThirdPerson();
            }
            //EndThird

            animatorView = view.GetComponent<Animator>();
            animator = GetComponent<Animator>();

            // With root motion off on the model, its animation clips do not move the character's
            // transform.
            animatorView.applyRootMotion = false;

            // Bone paths inside the model; Transform.Find returns null when a skin lacks one, and
            // the hand is then null.
            leftHand = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt");
            rightHand = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Right_jnt/Arm_Right_jnt/Forearm_Right_jnt/Hand_Right_jnt");
            _jacketParent = view.transform.Find("Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt");

            // The jacket hangs on the chest bone and stays hidden until UpdateJacket shows it.
            _jacket = Boot.Spawn<CharacterJacket>(_jacketParent);
            _jacket.Deactivate();

            ResetStates();
            // Clearing _dead lets the guarded setters work again after a SetDeath.
            _dead = false;
        }

        public void SetEmodji(EmodjiData _emodji)
        {
            // Cancel_Emodji is set first, and the id is written before the Emodji trigger is set.
            // This setter is not guarded by _dead.
            animatorView.SetTrigger("Cancel_Emodji");
            animatorView.SetInteger("Emodji_Id", _emodji.id);
            animatorView.SetTrigger("Emodji");
        }

        public void SetDirection(float x, float y)
        {
            // Like the other guarded setters below, this does nothing once SetDeath has run.
            if (_dead) return;

            animatorView.SetFloat("Direct_x_f", x);
            animatorView.SetFloat("Direct_y_f", y);
        }

        public void SetSpeed(float val)
        {
            if (_dead) return;

            // Speed drives both the model's Animator and the one on this object.
            animatorView.SetFloat(AnimHash.Speed_f, val);
            animator.SetFloat(AnimHash.Speed_f, val);
        }

        public void SetFP(bool val)
        {
            if (_dead) return;

            animator.SetBool("FP", val);
        }

        public void SetJump(bool val)
        {
            if (_dead) return;

            animatorView.SetBool(AnimHash.Jump_b, val);
        }

        public void SetGrounded(bool val)
        {
            if (_dead) return;

            animatorView.SetBool(AnimHash.Grounded, val);
        }

        public void SetWeapon(AnimWeapon val)
        {
            if (_dead) return;

            animatorView.SetInteger(AnimHash.WeaponType_int, (int)val);
        }

        public void SetMelee(AnimMelee val)
        {
            if (_dead) return;

            animatorView.SetInteger(AnimHash.MeleeType_int, (int)val);
        }

        public void SetReload(bool val)
        {
            if (_dead) return;

            animatorView.SetBool(AnimHash.Reload_b, val);
            // Also stores the flag, so Reload and the next UpdateSkin see the same value.
            reload = val;
        }

        public void SetBodyHorizontal(float val)
        {
            if (_dead) return;

            animatorView.SetFloat(AnimHash.Body_Horivontal_f, val);
        }

        public void SetBodyVertical(float val)
        {
            if (_dead) return;

            animatorView.SetFloat(AnimHash.Body_Vertical_f, val);
        }

        public void SetHeadHorizontal(float val)
        {
            if (_dead) return;

            animatorView.SetFloat(AnimHash.Head_Horivontal_f, val);
        }

        public void SetHeadVertical(float val)
        {
            if (_dead) return;

            animatorView.SetFloat(AnimHash.Head_Vertical_f, val);
        }

        /// <summary>
        /// Not guarded by _dead, so SetDeath can use it to clear firing on a dead character.
        /// </summary>
        public void SetFire(bool val, bool auto = false)
        {
            animatorView.SetBool(AnimHash.Shoot_b, val);
            animatorView.SetBool(AnimHash.FullAuto_b, auto);
            shoot = val;
            avtoShoot = auto;
        }

        public void ChangeWeapon()
        {
            animatorView.SetTrigger("Change_Weapon");
        }

        public void SetDeath()
        {
            _dead = true;
            // The integer Random.Range excludes 3, so the death type is 1 or 2.
            animatorView.SetInteger(AnimHash.DeathType_int, Random.Range(1, 3));
            animatorView.SetBool(AnimHash.Death_b, true);

            shoot = false;
            avtoShoot = false;
            reload = false;
            SetFire(shoot, avtoShoot);

            ResetStates();
        }

        private float _lastSpeed;
        private bool _lastGrounded;
        private bool _lastJump;
        private bool _lastShoot;
        private bool _lastReload;
        private bool _lastAvtoShoot;
        private bool _dead;

        public void UpdateSkin(float speed, bool grounded, bool doJump)
        {
            if (_dead) return;

            // Each parameter is written only when it differs from the value last sent; for
            // example, a speed of 3.5 passed twice is written once.
            if(_lastSpeed != speed)
            {
                _lastSpeed = speed;
                SetSpeed(speed);
            }

            if (_lastGrounded != grounded)
            {
                _lastGrounded = grounded;
                SetGrounded(grounded);
            }

            if (_lastJump != doJump)
            {
                _lastJump = doJump;
                SetJump(doJump);
            }

            // Shoot, AvtoShoot and Reload read fields that outside code changes through the Set
            // methods; this block pushes those changes to the Animator.
            if (Shoot != _lastShoot || _lastAvtoShoot != AvtoShoot)
            {
                _lastShoot = Shoot;
                _lastAvtoShoot = AvtoShoot;

                SetFire(Shoot, AvtoShoot);
            }

            if(_lastReload != Reload)
            {
                _lastReload = Reload;
                SetReload(Reload);
            }
        }

        public bool IsGrounded()
        {
            return animatorView.GetBool("Grounded");
        }

        public void UpdateJacket(bool enabledJacket)
        {
            // The check uses Unity's object test, so the call is skipped when the jacket is
            // missing or destroyed.
            if (_jacket) _jacket.gameObject.SetActive(enabledJacket);
        }

    }
}

/*
 * Turns pointer drags on this UI area into a per-frame camera rotation delta, read through Rotate,
 * and adds a lock-on aim assist. OnDrag stores the pointer movement since the last event. While
 * the local character holds a current weapon, OnDrag also calls Test, which raycasts along the
 * camera view to pick a hostile target. LateUpdate turns the stored drag plus any AddDrag input
 * into Rotate and clears both, so each value counts for one frame. While a live target is held,
 * LateUpdate instead sets Rotate to the yaw and pitch needed to face it, and a large enough
 * pointer move releases the lock.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    public class UIRotate : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private RectTransform           rectTransform;
        /// <summary>
        /// Last pointer position in world space. The next drag delta is measured from it, and Test
        /// also uses it to detect a large pointer move.
        /// </summary>
        private Vector3                 prev;

        private Vector2                 drag;
        private Vector2                 rotate;

        /// <summary>
        /// Extra rotation input summed by AddDrag between frames; LateUpdate adds it once and then
        /// clears it.
        /// </summary>
        private Vector2                 addDrag;
        private SettingVar              sensVar;
        private float                   sensVal;

        /// <summary>
        /// Upper scale for rotation; the sensitivity setting, clamped to 0..1, picks a fraction of
        /// it.
        /// </summary>
        [SerializeField]
        private float                   maxSens = 1f;

        private ITarget                 _target;
        /// <summary>
        /// Reused buffer for the aim raycast, so at most 8 hits are examined per drag event.
        /// </summary>
        private RaycastHit[]            _hits      = new RaycastHit[8];

        private Vector3                 targetPrev = Vector3.zero;
        private Vector3                 characterPosition = Vector3.zero;
        private Vector3                 _pos = Vector3.zero;

        public Vector2                  Rotate
        {
            get { return rotate; }
        }

        public void                     AddDrag(Vector2 val)
        {
            addDrag += val;
        }

        protected override void         OnSpawn()
        {
            rectTransform = transform as RectTransform;
            sensVar       = Settings.Inst.Sensitivity;
            // The sensitivity is read here once and again whenever the setting reports a change,
            // not every frame.
            sensVar.OnChanged += () => { UpdateSens(); };

            UpdateSens();
        }

        private void                    UpdateSens()
        {
            sensVal = sensVar.Float;
        }

        public void                     OnBeginDrag(PointerEventData eventData)
        {
            prev = Utils.GetDragWorldPos(rectTransform, eventData);
            drag = Vector2.zero;
        }

        public void                     OnDrag(PointerEventData eventData)
        {
            Vector3 current = Utils.GetDragWorldPos(rectTransform, eventData);

            if (Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null 
                && Boot.NetGame.SelfPlayer.Character.Weapon != null && Boot.NetGame.SelfPlayer.Character.Weapon.CurrentWeapon != null)
            {
                Test(Boot.NetGame.SelfPlayer.Character, current);
            }

            _pos = current;

            // While locked on, pointer movement is not turned into drag and prev is left to Test,
            // so the lock drives the rotation.
            if (_target != null)
            {
                return;
            }

            // For example, moving from (100, 50) to (103, 54) gives drag (3, 4).
            drag = new Vector2(current.x - prev.x, current.y - prev.y);
            prev = current;
        }

        public void                     OnEndDrag(PointerEventData eventData)
        {
            drag = Vector2.zero;
        }

        public void                     LateUpdate()
        {
            // Continuing the example, with maxSens 1 and sensitivity 0.5, a drag of (3, 4) gives
            // Rotate (1.5, 2).
            rotate = (drag + addDrag) * maxSens * Mathf.Clamp01(sensVal);

            addDrag = Vector2.zero;
            drag = Vector2.zero;

            if (_target != null && !_target.IsDead && Boot.NetGame.SelfPlayer.Character != null)
            {
                if (Boot.NetGame.SelfPlayer.Character.IsDead == true)
                {
                    _target = null;
                    return;
                }

                Vector3 forward = Boot.NetGame.SelfPlayer.Character.transform.forward;
                Vector3 pos = Boot.NetGame.SelfPlayer.Character.transform.position;

                if (Boot.NetGame.SelfPlayer.Character.InCar && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
                {
                    forward = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Forward;
                    pos     = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Transform.position;
                }

                // The camera is pointed at the target only to read the pitch that would result,
                // and its rotation is restored right after.
                Quaternion rot = Boot.CamMain.transform.transform.rotation;
                float prevKoef = Boot.CamMain.transform.transform.rotation.eulerAngles.x;

                Boot.CamMain.transform.LookAt(_target.transform.position + new Vector3(0, 1.5f, 0));

                // Euler x comes back in 0..360. Values above 180 are mapped to negative, so 350
                // becomes -10 and the difference stays signed and small.
                if (prevKoef > 180)
                    prevKoef -= 360;

                float nextKoef = Boot.CamMain.transform.transform.rotation.eulerAngles.x;

                if (nextKoef > 180)
                    nextKoef -= 360f;

                // With the camera at -10 and the look-at pitch at 5, koef is -15.
                float koef = prevKoef - nextKoef;

                Boot.CamMain.transform.transform.rotation = rot;

                // Yaw is compared on the horizontal plane only, so height differences don't change
                // rotate.x.
                forward.y = 0;

                Vector3 vec = _target.transform.position - pos;
                Vector3 newVec = vec.normalized;
                newVec.y = 0;

                // Vector3.Angle returns 0..180 degrees. The sign comes from the cross product's y,
                // which is positive when the target lies to the right of forward.
                float dot = Vector3.Angle(forward, newVec);

                if (Vector3.Cross(forward, newVec).y > 0)
                {
                    rotate.x = dot;
                }
                else
                {
                    rotate.x = -dot;
                }

                rotate.y = koef;
            }
            if (_target != null && _target.IsDead == true)
            {
                _target = null;
            }

            // The reticle color shows whether a target is still held after this frame's checks.
            Boot.UIRoot.Battle.SetReticleColor(_target != null);
        }

        /// <summary>
        /// Tries to lock onto a target, then releases it on a large pointer move. Hits are sorted
        /// nearest first. A hit with no target, the character's own vehicle, or a target that can't
        /// be attacked blocks the ray and ends the search. Dead or non-hostile targets, and targets
        /// behind the vehicle gun's plane, are skipped so the search looks further.
        /// </summary>
        private void                    Test(Character character, Vector3 pos)
        {
            if (_target == null)
            {
                Vector3 rayPos = Boot.CamMain.transform.forward * 10000;
                int cntHits = Physics.RaycastNonAlloc(Boot.CamMain.transform.position + Boot.CamMain.transform.forward,
                    rayPos, _hits, 10000, ~0, QueryTriggerInteraction.Ignore);

                if (cntHits > 0)
                {
                    ITarget target = null;
                    bool canAttack = false;

                    Utils.SortHitsByDistance(_hits, cntHits);

                    for (int i = 0; i < cntHits; i++)
                    {
                        var hit = _hits[i];
                        target = Utils.FindTarget(character.ViewId, hit.collider);

                        if (target == null)
                        {
                            break;
                        }

                        if (character.ActiveVehicle == target)
                        {
                            break;
                        }

                        if (target.IsDead == true)
                        {
                            continue;
                        }

                        if (target.IsHostile == false)
                        {
                            continue;
                        }

                        if (target.CanBeAttacked(character) == false)
                        {
                            break;
                        }

                        if (character.ActiveVehicle != null)
                        {
                            Plane plane = new Plane(character.ActiveVehicle.GunForward, character.ActiveVehicle.GunPosition);
                            // The plane's normal is the gun direction, so targets behind the gun
                            // give false and are skipped.
                            if (plane.GetSide(target.transform.position) == false)
                            {
                                continue;
                            }
                        }

                        canAttack = true;
                        break;
                    }

                    if (canAttack == true)
                    {
                        _target = target;
                    }
                }
            }

            if (_target != null)
            {
                Vector2 deltaPos = new Vector2(pos.x - prev.x, pos.y - prev.y);
                // A squared length above 4 means the pointer moved more than 2 units since prev.
                // For example, (1, 1) gives 2 and keeps the lock, while (2, 1) gives 5 and drops
                // it.
                if (deltaPos.SqrMagnitude() > 4)
                {
                    _target = null;
                }
                else
                {
                    // prev advances only while the lock holds, so the next check measures from the
                    // latest position.
                    prev = pos;
                }
            }
        }

        public void ResetTarget()
        {
            _target = null;
        }
    }
}

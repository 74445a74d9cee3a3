/*
 * Flies a pooled helicopter in a straight line and lets players parachute from it. Launch places
 * and orients it, subscribes the parachute button, seats the local and remote characters in
 * charSlot, and starts three coroutines: an auto-drop timer, a despawn timer and a once-per-second
 * distance check. Update moves it forward only while launched. Once it is within 530 units of the
 * stage outline centre, CanParachute turns true and either the parachute button is shown or the
 * character is dropped at once. A drop from the button or the timer sets dropped and fires the
 * animator trigger, and EndDropPersonAction finishes it.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using Photon;

namespace Battle_Royale
{
    public class Helicopter : BaseObj
    {
        [SerializeField]
        Transform charSlot;
        [SerializeField]
        Transform mainRot;
        [SerializeField]
        Transform proxyRot;
        public override int PreSpawn => 1;
        bool launched = false;
        bool dropped = false;
        Animator animator;
        /// <summary>
        /// Set at the end of Launch to the auto-drop delay in seconds.
        /// </summary>
        public float AutoDropTime { get; private set; }
        float speed = 0;
        Coroutine autoDropCoroutine = null;

        public bool Launched => launched;
        public bool CanParachute => enteredOutline;
        public Transform CharSlot => charSlot;

        /// <summary>
        /// Clearing launched stops the movement in Update. Only the auto-drop coroutine is stopped
        /// here; the despawn timer and distance check keep their own course.
        /// </summary>
        protected override void OnDespawn()
        {
            StopCoroutine(autoDropCoroutine);
            launched = false;
            dropped = false;
            speed = 0;
        }

        /// <summary>
        /// Runs the same reset as a pooled despawn, then hides the object without going through
        /// Despawn.
        /// </summary>
        public void DeInit()
        {
            OnDespawn();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Needs the animator cached in OnSpawn, so call it only after the helicopter has spawned.
        /// </summary>
        public void SetHelicopterBladeSpeed(float speed)
        {
            animator.SetFloat("Speed", speed);
        }

        protected override void OnSpawn()
        {
            launched = false;
            dropped = false;
            speed = 0;
            animator = GetComponent<Animator>();
            enteredOutline = false;
        }

        /// <summary>
        /// dir is a ground-plane direction mapped x to x and y to z, so the helicopter always faces
        /// horizontally; for example dir (1, 0) faces +X. The same handler is bound to both OnClick
        /// and OnDown, so whichever fires first triggers the drop.
        /// </summary>
        public void Launch(Vector3 pos, Vector2 dir, float _speed, float autoDrop, float despawnTime)
        {
            // Swaps the main rotor object for the proxy one while in flight.
            mainRot.gameObject.SetActive(false);
            proxyRot.gameObject.SetActive(true);
            dropped = false;
            transform.position = pos;
            transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.y));
            speed = _speed;
            Boot.UIRoot.Battle.BtnParachute.OnClick += BtnParachute_OnClick;
            Boot.UIRoot.Battle.BtnParachute.OnDown += BtnParachute_OnClick;
            if (Boot.NetGame.SelfPlayer != null)
                Boot.NetGame.SelfPlayer.EnterHeli(transform, charSlot);

            foreach (var item in Boot.NetGame.OtherPlayers)
            {
                item.Character.EnterHeli(charSlot);
            }

            // The handle is kept so OnDespawn can stop this timer.
            autoDropCoroutine = StartCoroutine(AutoDrop(autoDrop));

            StartCoroutine(DelayDespawn(despawnTime));
            StartCoroutine(CheckDistance());
            launched = true;
            enteredOutline = false;
            AutoDropTime = autoDrop;
        }

        private void Update()
        {
            if (!launched)
                return;
            // Moves speed units per second along its facing; for example speed 50 at 60 fps moves
            // about 0.83 units per frame.
            transform.position += transform.forward * speed * Time.deltaTime;
        }

        private void BtnParachute_OnClick(ButtonAdvanced button)
        {
            // Both events are unsubscribed first, so the second of the down/click pair cannot
            // start another drop.
            Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
            Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;
            DoDrop();
        }

        bool enteredOutline = false;
        /// <summary>
        /// Only the XZ distance is compared, so altitude is ignored. Because it checks once per
        /// second, the helicopter can travel up to speed units past the radius before this notices.
        /// The loop ends after the first check inside the radius.
        /// </summary>
        private IEnumerator CheckDistance()
        {
            var center = Boot.Stager.OutlineCenter;
            var pos2 = new Vector2(center.position.x, center.position.z);
            var wait = new WaitForSeconds(1);
            do
            {
                if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z), pos2) < 530)
                {
                    enteredOutline = true;
                    // A zombi character is dropped at once on entering the radius instead of being
                    // offered the parachute button; with no local player there is no button to offer.
                    if (Boot.NetGame.SelfPlayer != null && !Boot.NetGame.SelfPlayer.Character.IsZombi)
                        Boot.UIRoot.SetParachute();
                    else
                    {
                        if (Boot.NetGame.SelfPlayer != null)
                            Boot.NetGame.SelfPlayer.HeliDrop(charSlot);

                        Boot.NetGame.UpdateAlianceUI();

                        // dropped stays false on this path, so AutoDrop still fires the drop
                        // animation when its timer runs out.
                        yield break;
                    }
                }

                yield return wait;
            }
            while (!enteredOutline);
        }

        /// <summary>
        /// After time seconds this drops the character unless the button or another caller has
        /// already called DoDrop. It unsubscribes the button so a later press does nothing.
        /// </summary>
        private IEnumerator AutoDrop(float time)
        {
            yield return new WaitForSeconds(time);
            if (!dropped)
            {
                Boot.UIRoot.Battle.BtnParachute.OnClick -= BtnParachute_OnClick;
                Boot.UIRoot.Battle.BtnParachute.OnDown -= BtnParachute_OnClick;
                DoDrop();
            }
        }

        /// <summary>
        /// Returns the helicopter to the pool after time seconds, whether or not a drop has
        /// happened.
        /// </summary>
        private IEnumerator DelayDespawn(float time)
        {
            yield return new WaitForSeconds(time);
            Despawn();
        }

        public void DoDrop()
        {
            // Setting this first makes a pending AutoDrop skip its own drop.
            dropped = true;
            animator.SetTrigger(AnimHash.HelicopterAction);
        }

        /// <summary>
        /// Zombi characters are dropped in CheckDistance instead, so for them this returns without
        /// a second HeliDrop and without refreshing the alliance UI.
        /// </summary>
        public void EndDropPersonAction()
        {
            if (Boot.NetGame.SelfPlayer != null)
            {
                if (Boot.NetGame.SelfPlayer.Character.IsZombi)
                    return;
                Boot.NetGame.SelfPlayer.HeliDrop(charSlot);
            }
            Boot.NetGame.UpdateAlianceUI();
        }
    }
}

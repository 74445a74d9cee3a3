/*
 * RadioDrop variant with a smoke effect. The smoke is stopped on every spawn and started once the
 * crate has landed. PreSpawn is overridden to return 3.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class RandomRadioDrop : RadioDrop
    {
        [SerializeField] private ParticleSystem smoke;

        public override int PreSpawn
        {
            get
            {
                return 3;
            }
        }

        protected override void OnPhotonSpawn()
        {
            base.OnPhotonSpawn();

            smoke.Stop();
        }
        
        protected override void Update()
        {
            base.Update();

            // Runs every frame after landing (an idle crate keeps -1); StartSmoke skips if smoke
            // already plays.
            if (dropping < 0 && dropping != -1f)
            {
                StartSmoke();
            }
        }

        private void StartSmoke()
        {
            // With no smoke system assigned, the landed crate simply shows no effect.
            if(smoke==null)
            {
                return;
            }
            if (smoke.isPlaying)
            {
                return;
            }

            smoke.Play();
        }
    }
}

/*
 * Controls a gun's muzzle-flash particle system. Show plays it unless it is missing or locked, and
 * Hide stops it. Lock blocks later Show calls but does not stop a flash that is already playing.
 * SetFlash must supply the particle system before Show has any effect.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class GunFlash
    {
        private ParticleSystem _flash;
        private UIBattle _battle;

        private bool _lock;
        private bool _fire;

        public void Init()
        {
            _battle = Boot.Get<UIBattle>();
        }

        public void SetFlash(ParticleSystem falsh)
        {
            _flash = falsh;
        }

        public void Show()
        {
            _fire = true;
            if(_flash == null || _lock)
                return;

            _flash.Play();
        }

        public void Hide()
        {
            _fire = false;
            if (_flash != null)
            {
                _flash.Stop();
            }
        }


        public void Lock(bool val)
        {
            Debug.Log("Lock : " + val);
            _lock = val;
        }
    }
}

/*
 * Holds a character's sound clips and plays them on two AudioSource components found in Awake: one
 * on this object and one on the child named WeaponAudioSources. Init stores the movement clips and
 * InitWeapon the weapon clips, and the Play methods read those stored fields, so each setup call
 * has to run before its matching Play calls. Footsteps use the character's own source. Every other
 * Play method, jump and landing included, goes through the weapon source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class CharAudio : MonoBehaviour
    {
        private AudioSource weaponAudioSource;
        private AudioSource audioSource;
        private List<AudioClip> stepSounds;
        private AudioClip jumpSound;
        private AudioClip groundSound;
        private AudioClip shotSound;
        private AudioClip reloadSound;
        private AudioClip switchSound;
        private AudioClip noAmmoSound;

        public void SetStepSounds(List<AudioClip> val)
        {
            stepSounds = val;
        }

        public void SetJumpSound(AudioClip val)
        {
            jumpSound = val;
        }

        public void SetGroundSound(AudioClip val)
        {
            groundSound = val;
        }

        public void SetShotSound(AudioClip val)
        {
            shotSound = val;
        }

        public void SetReloadSound(AudioClip val)
        {
            reloadSound = val;
        }

        public void SetSwitchSound(AudioClip val)
        {
            switchSound = val;
        }

        public void SetNoAmmoSound(AudioClip val)
        {
            noAmmoSound = val;
        }

        private void Awake()
        {
            // Awake expects an AudioSource on this object; without one, audioSource stays null and
            // PlayFootStepAudio throws the first time it runs.
            audioSource = GetComponent<AudioSource>();

            // Transform.Find returns null when there is no child named WeaponAudioSources, and the
            // GetComponent call then throws here in Awake.
            weaponAudioSource = transform.Find("WeaponAudioSources").GetComponent<AudioSource>();
        }

        /// <summary>
        /// The step list is stored by reference, so later changes to the caller's list change which
        /// clips footsteps can pick.
        /// </summary>
        public void Init(List<AudioClip> charStepSound, AudioClip charJumpSound, AudioClip charGroundSound)
        {
            SetStepSounds(charStepSound);
            SetJumpSound(charJumpSound);
            SetGroundSound(charGroundSound);
        }

        public void InitWeapon(AudioClip charShotSound, AudioClip charReloadSound, AudioClip charSwitchSound, AudioClip charNoAmmoSound)
        {
            SetShotSound(charShotSound);
            SetReloadSound(charReloadSound);
            SetSwitchSound(charSwitchSound);
            SetNoAmmoSound(charNoAmmoSound);
        }

        public void PlayFootStepAudio()
        {
            // An empty list is not guarded: Random.Range(0, 0) returns 0, and indexing then
            // throws.
            if (stepSounds == null) return;

            // The integer Random.Range excludes its upper bound, so with 4 clips n is 0, 1, 2 or 3.
            int n = Random.Range(0, stepSounds.Count);
            audioSource.clip = stepSounds[n];
            // PlayOneShot layers the clip over whatever the source is already playing, so quick
            // steps overlap instead of cutting each other off; assigning clip first only records
            // the last pick.
            audioSource.PlayOneShot(audioSource.clip);
        }

        public void PlayShotAudio()
        {
            weaponAudioSource.clip = shotSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayReloadAudio()
        {
            weaponAudioSource.clip = reloadSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayNoAmmoAudio()
        {
            weaponAudioSource.clip = noAmmoSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlaySwicthWeaponAudio()
        {
            weaponAudioSource.clip = switchSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayJumpAudio()
        {
            // Jump and ground clips go through weaponAudioSource, which they share with the shot,
            // reload, switch and empty-clip sounds.
            weaponAudioSource.clip = jumpSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }

        public void PlayGroundAudio()
        {
            weaponAudioSource.clip = groundSound;
            weaponAudioSource.PlayOneShot(weaponAudioSource.clip);
        }
    }
}

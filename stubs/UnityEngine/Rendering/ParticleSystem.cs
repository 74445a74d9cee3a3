// Stand-in for Unity's UnityEngine.ParticleSystem (state only: playing for its duration, or until stopped when it loops).
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop, playOnAwake = true;
        bool playing;
        float startTime;

        public bool isPlaying => playing && (loop || Time.time - startTime < duration);

        void OnEnable()
        {
            if (playOnAwake)
            {
                Play(false);
            }
        }

        void OnDisable() => playing = false;

        public void Play(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                if (!p.isPlaying)
                {
                    p.playing = true;
                    p.startTime = Time.time;
                }
            }
        }

        /// <summary>
        /// stopBehavior is ignored and both choices stop at once, while in Unity StopEmitting lets
        /// live particles finish, so IsAlive stays true meanwhile.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                p.playing = false;
            }
        }

        public bool IsAlive(bool withChildren = true) => withChildren ? GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying) : isPlaying;
    }
}

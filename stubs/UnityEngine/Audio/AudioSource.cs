// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (keeps what plays; no sound is made).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void PlayOneShot(AudioClip oneShot)
        {
        }

        public void Stop() => isPlaying = false;
    }
}

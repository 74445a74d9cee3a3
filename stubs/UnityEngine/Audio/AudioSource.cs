// Stand-in for Unity's UnityEngine.AudioSource and AudioClip (no sound is made).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }

        public void Stop()
        {
        }
    }
}

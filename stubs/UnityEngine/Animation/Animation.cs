// Stand-in for Unity's legacy UnityEngine.Animation (no clips are here: Play and Stop do nothing).
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}

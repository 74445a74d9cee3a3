// Stand-in for Unity's UnityEngine.Sprite (blank art asset).
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}

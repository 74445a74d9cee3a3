// Stand-in for Unity's UnityEngine.OcclusionArea (a marker component; nothing is culled).
namespace UnityEngine
{
    public class OcclusionArea : Component
    {
    }
}

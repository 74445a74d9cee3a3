// Stand-in for Unity's UnityEngine.Light (keeps its enabled state, lights nothing).
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}

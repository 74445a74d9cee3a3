// Stand-in for Unity Standard Assets' AbstractTargetFollower (Cameras) and CarAudio (Vehicles.Car), in the global
// namespace where the game's code names them.
using UnityEngine;

/// <summary>The base of the game's PivotBasedCameraRig; no concrete class derives from that, so nothing follows here.</summary>
public abstract class AbstractTargetFollower : MonoBehaviour
{
}

/// <summary>Engine sound of a car; no sound is played here.</summary>
public class CarAudio : MonoBehaviour
{
}

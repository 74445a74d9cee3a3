// Stand-in for Unity Standard Assets' AbstractTargetFollower (Cameras) and CarAudio (Vehicles.Car), in the global
// namespace where the game's code names them.
using System.Linq;
using UnityEngine;

public abstract class AbstractTargetFollower : MonoBehaviour
{
    public enum UpdateType
    {
        FixedUpdate,
        LateUpdate
    }

    protected Transform m_Target;
    [SerializeField] private bool m_AutoTargetPlayer = true;
    [SerializeField] private UpdateType m_UpdateType = UpdateType.FixedUpdate;

    protected abstract void FollowTarget(float deltaTime);

    private void FixedUpdate() => Follow(UpdateType.FixedUpdate, Time.fixedDeltaTime);

    private void LateUpdate() => Follow(UpdateType.LateUpdate, Time.deltaTime);

    /// <summary>Follows the target in the chosen update; with auto-targeting, the active object tagged "Player".</summary>
    private void Follow(UpdateType type, float deltaTime)
    {
        if (m_AutoTargetPlayer && (m_Target == null || !m_Target.gameObject.activeInHierarchy))
        {
            m_Target = GameObject.All.FirstOrDefault(g => g.tag == "Player" && g.activeInHierarchy)?.transform;
        }
        if (type == m_UpdateType && m_Target != null)
        {
            FollowTarget(deltaTime);
        }
    }
}

/// <summary>Engine sound of a car; no sound is played here.</summary>
public class CarAudio : MonoBehaviour
{
}

// Stand-in for the effect-asset classes ForceField (shield impacts) and WFX_Demo_New (the War FX demo spawner).
using UnityEngine;

/// <summary>An impact would only be seen as a ripple on the drawn shield, so nothing is kept.</summary>
public class ForceField : MonoBehaviour
{
    public void AddImpact(Vector3 hitPoint, Vector3 hitNormal)
    {
    }
}

public class WFX_Demo_New : MonoBehaviour
{
    public GameObject[] ParticleExamples;

    /// <summary>Spawns a copy of the first example effect (an empty object when none is set).</summary>
    public GameObject spawnParticle()
    {
        return ParticleExamples != null && ParticleExamples.Length > 0 ? Instantiate(ParticleExamples[0]) : new GameObject("Particle");
    }
}

// Stand-in for the effect-asset classes ForceField (shield impacts) and WFX_Demo_New (the War FX demo spawner).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Keeps the impacts of the last second (point and normal); nothing is drawn.</summary>
public class ForceField : MonoBehaviour
{
    private readonly List<(Vector3 point, Vector3 normal, float time)> impacts = new List<(Vector3, Vector3, float)>();

    public void AddImpact(Vector3 hitPoint, Vector3 hitNormal)
    {
        impacts.RemoveAll(i => Time.time - i.time > 1f);
        impacts.Add((hitPoint, hitNormal, Time.time));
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

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debris burst of a smashed block. Block gives its own copy the block's debris materials and
/// trail colour.
/// </summary>
public class BlockSmash : MonoBehaviour
{
    public List<Material> debrisMaterials = new List<Material>();
    /// <summary>
    /// Colour of the debris trail.
    /// </summary>
    public Color trailColor;
    public List<ParticleSystem> debrisParticleSystems = new List<ParticleSystem>();

    /// <summary>
    /// Each debris system takes the material at its own place in debrisMaterials, if any, and plays.
    /// </summary>
    public void OnSmash()
    {
        for (int i = 0; i < debrisParticleSystems.Count; i++)
        {
            if (i < debrisMaterials.Count)
            {
                debrisParticleSystems[i].GetComponent<ParticleSystemRenderer>().material = debrisMaterials[i];
            }
            debrisParticleSystems[i].Play();
        }
    }
}

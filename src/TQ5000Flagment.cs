/*
 * Starts and stops a set of particle systems. Awake caches each system's emission module, so
 * PlayParticle can play the system and turn emission back on. StopParticle only turns emission off
 * and does not stop the system.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;

public class TQ5000Flagment : MonoBehaviour {

    public ParticleSystem[] ParticleList = null;
    /// <summary>
    /// Parallel to ParticleList by index; slots for null systems keep the default value and are
    /// never used.
    /// </summary>
    private ParticleSystem.EmissionModule[] em = null;

    void Awake()
    {
        if (ParticleList != null)
        {
            em = new ParticleSystem.EmissionModule[ParticleList.Length];

            for (int i = 0; i < ParticleList.Length; i++)
            {
                if (ParticleList[i] != null)
                {
                    em[i] = (ParticleList[i]).emission;
                }
            }

        }
    }

    public void PlayParticle()
    {
        if (ParticleList != null)
        {
            for (int i = 0; i < ParticleList.Length; i++)
            {
                if (ParticleList[i] != null)
                {
                    {
                        ParticleList[i].Play();
                    }

                    // Only set entries have a module from Awake; null ones keep the default.
                    em[i].enabled = true;
                }
            }
        }
    }

    public void StopParticle()
    {
        if (ParticleList != null)
        {
            for (int i = 0; i < ParticleList.Length; i++)
            {               
                if (ParticleList[i] != null)
                {
                    // Only emission is turned off, so particles already emitted live out their
                    // lifetime instead of vanishing.
                    em[i].enabled = false;
                }
            }
        }
    }


}

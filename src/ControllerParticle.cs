/*
 * Plays, stops and places a group of particle effects according to public flags that Update checks
 * every frame. Other scripts set the launch flags and the particlePosition anchor. Repair and the
 * two trail groups stay on while their flag is true and are stopped while it is false. The cannon
 * flag is one-shot and is cleared right after its effect plays. The fire flag only moves its
 * effect to the anchor and never starts or stops it.
 */
using UnityEngine;

public class ControllerParticle : MonoBehaviour
{
    /// <summary>
    /// Repair, cannon and fire effects copy this transform's position and rotation, so it must be
    /// assigned before any of those flags is raised.
    /// </summary>
    public Transform particlePosition;

    [SerializeField]
    private GameObject repairParticle;

    [SerializeField]
    private GameObject canonParticle;

    [SerializeField]
    private GameObject fireParticle;

    [SerializeField]
    private GameObject[] trailBoatParticles;

    public bool launchFire;
    public bool launchRepair;

    public bool launchCanon;


    public bool launchTrail1;

    [SerializeField]
    private GameObject[] trailBoatParticles2;
    public bool launchTrail2;

    void Awake()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (launchRepair)
        {
            // Play is called only when the effect is not already emitting, so holding the flag for
            // many frames does not restart it each frame.
            if (repairParticle.GetComponent<ParticleSystem>().isEmitting == false)
            {
                repairParticle.GetComponent<ParticleSystem>().Play();
            }

            repairParticle.transform.position = particlePosition.position;
            repairParticle.transform.rotation = particlePosition.rotation;
        }
        else
        {
            repairParticle.GetComponent<ParticleSystem>().Stop();
        }


        if (launchCanon)
        {
            canonParticle.transform.position = particlePosition.position;
            canonParticle.transform.rotation = particlePosition.rotation;
            canonParticle.GetComponent<ParticleSystem>().Play();
            // The flag is cleared at once, so one request gives one burst and the caller must set
            // it again for the next shot.
            launchCanon = false;
        }

        if (launchFire)
        {
            fireParticle.transform.position = particlePosition.position;
            fireParticle.transform.rotation = particlePosition.rotation;
        }

        if (launchTrail1)
        {
            for (int i = 0; i < trailBoatParticles.Length; i++)
            {
                if (trailBoatParticles[i].GetComponent<ParticleSystem>().isEmitting == false)
                {
                    trailBoatParticles[i].GetComponent<ParticleSystem>().Play();
                }

            }
        }
        else
        {
            for (int i = 0; i < trailBoatParticles.Length; i++)
            {
                trailBoatParticles[i].GetComponent<ParticleSystem>().Stop();
            }
        }

        if (launchTrail2)
        {
            for (int i = 0; i < trailBoatParticles2.Length; i++)
            {
                if (trailBoatParticles2[i].GetComponent<ParticleSystem>().isEmitting == false)
                {
                    trailBoatParticles2[i].GetComponent<ParticleSystem>().Play();
                }

            }
        }
        else
        {
            for (int i = 0; i < trailBoatParticles2.Length; i++)
            {
                trailBoatParticles2[i].GetComponent<ParticleSystem>().Stop();
            }
        }

    }

  

}

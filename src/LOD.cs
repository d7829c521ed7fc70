/*
 * Switches between three particle detail levels as ships enter and leave this trigger, starting
 * with particlesLOD2 alone. Two flags track how deep a ship has come: a first entry plays
 * particlesLOD1, and a second entry while LOD1 is set plays the full particles. Each exit steps
 * back one level the same way.
 */
using UnityEngine;

public class LOD : MonoBehaviour
{
    private bool LOD1 = false;
    private bool LOD2 = false;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private ParticleSystem particlesLOD1;
    [SerializeField]
    private ParticleSystem particlesLOD2;
    // Start is called before the first frame update
    void Start()
    {
        particles.Stop(false);
        particlesLOD1.Stop(false);
        particlesLOD2.Play(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ship")
        {
            // An entry while already at full detail keeps the full particles playing.
            if (LOD1)
            {
                LOD2 = true;
                particles.Play(false);
                particlesLOD1.Stop(false);
                particlesLOD2.Stop(false);
            }
            else
            {
                LOD1 = true;
                particles.Stop(false);
                particlesLOD1.Play(false);
                particlesLOD2.Stop(false);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Ship")
        {
            // LOD1 stays true here, so the next entry returns straight to full detail.
            if (LOD2)
            {
                LOD2 = false;
                particles.Stop(false);
                particlesLOD1.Play(false);
                particlesLOD2.Stop(false);
            }
            else
            {
                LOD1 = false;
                particles.Stop(false);
                particlesLOD1.Stop(false);
                particlesLOD2.Play(false);
            }
        }
    }
}

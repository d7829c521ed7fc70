/*
 * Plays this object's particle system, children included, while a Ship-tagged collider enters its
 * trigger, and stops it when one leaves.
 */
using UnityEngine;

public class FogNoJutsu : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
               if (other.tag.Equals("Ship"))
        { 
            this.GetComponent<ParticleSystem>().Play(true);
        }
    }

    void OnTriggerExit(Collider other)
    {

        if (other.tag.Equals("Ship"))
        {
            this.GetComponent<ParticleSystem>().Stop(true);

        }
                
    }
}

/*
 * Marks the player standing in this cannon's trigger as able to shoot and records this cannon as
 * the one in use. Leaving clears only OnShoot, so canonUse keeps the last cannon.
 */
using UnityEngine;

public class Tir : MonoBehaviour
{
    GameObject particleManager;
    public GameObject canonCylinder;
    public GameObject socle;
    GameObject spawnBoulet;
    SoundManagerFMOD FMOD;

    // Start is called before the first frame update
    void Start()
    {
        FMOD = SoundManagerFMOD.GetInstance();
        // CC_Socle and its child CC_CanonPivot must exist, or Start fails.
        canonCylinder = transform.Find("CC_Socle").Find("CC_CanonPivot").gameObject;
        socle = transform.Find("CC_Socle").gameObject;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.GetComponent<ControllerNetworkPlayer>().OnShoot = true;
            other.GetComponent<ControllerNetworkPlayer>().canonUse = gameObject;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.GetComponent<ControllerNetworkPlayer>().OnShoot = false;
        }
    }
}

/*
 * Sets OnRepair on a Player's ControllerNetworkPlayer while it is inside this trigger and clears
 * it when it leaves.
 */
using UnityEngine;

public class Repair : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<ControllerNetworkPlayer>().OnRepair = true;           
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<ControllerNetworkPlayer>().OnRepair = false;            
        }
    }
}

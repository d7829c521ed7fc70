using UnityEngine;

/// <summary>
/// Steering station: flags the player while they stand inside its trigger.
/// </summary>
public class Drive : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Assumes every Player-tagged collider carries ControllerNetworkPlayer.
            other.GetComponent<ControllerNetworkPlayer>().OnDrive = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.GetComponent<ControllerNetworkPlayer>().OnDrive = false;
        }
    }
}

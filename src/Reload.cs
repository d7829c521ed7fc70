using UnityEngine;

/// <summary>
/// Ammunition station: allows reloading while the player stays inside its trigger.
/// </summary>
public class Reload : MonoBehaviour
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
            other.GetComponent<ControllerNetworkPlayer>().CanReload = true;           
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.GetComponent<ControllerNetworkPlayer>().CanReload = false;
        }
    }
}

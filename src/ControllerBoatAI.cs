using UnityEngine;

/// <summary>
/// Holds head and tail references set in the inspector; it has no behaviour yet.
/// </summary>
public class ControllerBoatAI : MonoBehaviour
{
    [SerializeField] private GameObject head;
    [SerializeField] private GameObject tail;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

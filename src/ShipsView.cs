using UnityEngine;

public class ShipsView : MonoBehaviour
{
    public GameObject ship1;
    public GameObject ship2;
    Vector3 view;
    // Start is called before the first frame update
    void Start()
    {
        // Both ships are found by name, so these names must exist in the scene.
        ship1 = GameObject.Find("ShipNumero1");
        ship2 = GameObject.Find("ShipNumero2");
    }

    // Update is called once per frame
    void Update()
    {
        // Midpoint of the two ships, e.g. x 0 and x 10 give x 5.
        view = (ship1.transform.position + ship2.transform.position)/2f ;
        this.transform.position = view;




    }
}

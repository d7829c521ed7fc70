/*
 * Mirrors the boat's control indicators on the panel levers and fuel gauge, reading the
 * ControllerBoat on the parent.
 */
using UnityEngine;

public class PanelMovement : MonoBehaviour
{
    ControllerBoat boat;
    [SerializeField]
    GameObject lever1, lever2, lever3;
    [SerializeField]
    GameObject jauge;

    // Start is called before the first frame update
    void Start()
    {
        boat = transform.parent.GetComponent<ControllerBoat>();
    }

    // Update is called once per frame
    void Update()
    {
        if (boat)
        {
            // Maps an indicator of 0 to 50 degrees and 1.5 to -50 degrees.
            lever1.transform.localRotation = Quaternion.Euler(50 - 100 * boat.iXspeedIndicator / 1.5f, 0, 0);
            lever2.transform.localRotation = Quaternion.Euler(-50 * boat.iYspeedIndicator, 0, 0);
            lever3.transform.localRotation = Quaternion.Euler(50 * boat.iRotationIndicator, 0, 0);

            // Gauge height runs from 0.09 when empty to 2.3 at a fuel value of 1.
            jauge.transform.localScale = new Vector3(1, 0.09f + boat.fuelJaugeIndicator * 2.21f, 1);
        }      
    }
}

/*
 * Turns the target object around the Y axis to the slider's value, in degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rotator : MonoBehaviour
{
    [SerializeField] private GameObject toRotate;

    public void UpdateRotation(Slider slider)
    {
        toRotate.transform.rotation = Quaternion.Euler(0, slider.value, 0);
    }
}

/*
 * Closes the application through Application.Quit when Kill is called.
 */
using UnityEngine;

public class Quit : MonoBehaviour
{
    public void Kill ()
    {
        Application.Quit();
    }
}

/*
 * Tags a UI element with the language it belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
    public ELanguage language;
}

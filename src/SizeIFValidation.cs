/*
 * Hooked into the input field's character validation at Start. It accepts only a digit from 0 to
 * 6, and only at insertion position 0. Any other character, such as 7 or a digit typed after the
 * first, is turned into the null character, which the field rejects.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizeIFValidation : MonoBehaviour
{
    private InputField IF;
    // Start is called before the first frame update
    void Start()
    {
        IF = GetComponent<InputField>();
        IF.onValidateInput += PosIntValidation;
    }

    public char PosIntValidation(string text, int charIndex, char addedChar)
    {
        if (addedChar == '0' || addedChar == '1' || addedChar == '2' || addedChar == '3' || addedChar == '4' || addedChar == '5' || addedChar == '6')
        {
            if (charIndex < 1)
            {
                return addedChar;
            }
        }
        return '\0';

    }
}

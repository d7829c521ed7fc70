/*
 * While the login canvas is active, each of keypad keys 1 to 4 fills the username and password
 * fields with a fixed account and starts a login through the PlayfabLoginRegister found in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheatMenu : MonoBehaviour
{
    [SerializeField] private InputField username;
    [SerializeField] private InputField password;
    [SerializeField] private GameObject loginCanvas;
    private PlayfabLoginRegister register;
    void Start()
    {
        register = FindObjectOfType<PlayfabLoginRegister>();
    }
    void Update()
    {
        // Keys are read only while the login canvas is shown, so these shortcuts do nothing once
        // the player has left it.
        if(loginCanvas.activeSelf)
        {
            // The checks are independent, so two keys pressed in the same frame each run a login
            // in turn, the later one overwriting the fields.
            if(Input.GetKeyDown(KeyCode.Keypad1))
            {
                username.text = "admin1";
                password.text = "<ADMIN1_PASSWORD>";
                register.OnClickLogin();
            }
            if (Input.GetKeyDown(KeyCode.Keypad2))
            {
                username.text = "admin2";
                password.text = "<ADMIN2_PASSWORD>";
                register.OnClickLogin();
            }
            if (Input.GetKeyDown(KeyCode.Keypad3))
            {
                username.text = "admin3";
                password.text = "<ADMIN3_PASSWORD>";
                register.OnClickLogin();
            }
            if (Input.GetKeyDown(KeyCode.Keypad4))
            {
                username.text = "TestPilot4";
                password.text = "<TEST_PASSWORD>";
                register.OnClickLogin();
            }
        }
        
    }
}

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Lets Tab move between the username and password fields and Enter submit the login.
/// </summary>
public class ChangeInputField : MonoBehaviour
{
    private EventSystem system;
    private InputField tmpInputField;
    [SerializeField] private InputField username;
    [SerializeField] private InputField password;
    [SerializeField] private Button bValidate;
    private PlayfabLoginRegister register;

    // Start is called before the first frame update
    void Start()
    {
        this.system = EventSystem.current;
        register = FindObjectOfType<PlayfabLoginRegister>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab)) // If we hit the Tab key
        {

            // Tab from username moves down to the next selectable, usually password.
            if (username.isFocused) // If we are in the username
            {
                Selectable next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
                ChangeField(next);
            }
            // Tab from password moves back up, so Tab toggles between the two fields.
            if (password.isFocused) // If we are in the password
            {
                Selectable previous = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
                ChangeField(previous);
            }

        }
        // Enter only logs in while the validate button is interactable, so it cannot bypass the
        // button's enabled state.
        if(bValidate.IsInteractable())
        {
            if (Input.GetKeyDown(KeyCode.Return)|| Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                register.OnClickLogin();
            }
        }

    }
    private void ChangeField(Selectable _next) // we ask from a selectable
    {
        if (_next != null)
        {
            // tmp = the next selectable is an input field
            InputField tmp = _next.GetComponent<InputField>();
            if (tmp != null) // if the input field isn't null
            {

                // The simulated click makes the field enter edit mode so typing goes straight into
                // it.
                tmp.OnPointerClick(new PointerEventData(system)); // the mouse click on the field
            }

            system.SetSelectedGameObject(_next.gameObject, new BaseEventData(system)); // Select the field
        }
    }
}

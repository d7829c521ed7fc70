// Stand-in for Unity's Selectable, Navigation and Button (UnityEngine.UI), written for this project:
// navigation is only the explicit one the example sets; a click calls onClick when the button can
// take it.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode
        {
            Automatic,
            Explicit
        }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        // Only Explicit navigation finds a neighbour: nothing here is laid out on a screen.
        public Navigation navigation;

        public bool IsInteractable()
        {
            return interactable;
        }

        public Selectable FindSelectableOnUp()
        {
            return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnUp : null;
        }

        public Selectable FindSelectableOnDown()
        {
            return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnDown : null;
        }

        internal bool CanTakeInput()
        {
            return IsInteractable() && enabled && gameObject.activeInHierarchy;
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanTakeInput())
            {
                onClick.Invoke();
            }
        }
    }
}

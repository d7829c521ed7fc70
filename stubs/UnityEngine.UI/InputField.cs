// Stand-in for Unity's InputField (UnityEngine.UI), written for this project: setting text types it
// character by character through onValidateInput; the field is focused from the frame after it
// was selected, as the engine activates a field a frame late.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public OnValidateInput onValidateInput;
        private string value = "";
        private EventSystem selectedBy;
        private int selectedFrame;

        public string text
        {
            get { return value; }
            set
            {
                string typed = value ?? "";
                this.value = "";
                foreach (char c in typed)
                {
                    char added = onValidateInput != null ? onValidateInput(this.value, this.value.Length, c) : c;
                    if (added != '\0')
                    {
                        this.value += added;
                    }
                }
            }
        }

        public bool isFocused
        {
            get
            {
                return selectedBy != null && selectedBy.currentSelectedGameObject == gameObject
                    && Engine.FrameCount > selectedFrame;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanTakeInput() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        internal void Select(EventSystem system)
        {
            selectedBy = system;
            selectedFrame = Engine.FrameCount;
        }

        private void OnDisable()
        {
            selectedBy = null;
        }
    }
}

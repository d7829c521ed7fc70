// Stand-in for Unity's EventSystem, BaseEventData and PointerEventData (UnityEngine.EventSystems),
// written for this project: only the selection that the scripts and the example's clicks use.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps one selected object per event system and tells a newly selected InputField when it is
    /// selected. It ignores the pointer argument and sends no select or deselect events, unlike
    /// Unity.
    /// </summary>
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private GameObject selected;

        // The last enabled event system.
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == this.selected)
            {
                return;
            }
            this.selected = selected;
            InputField field = selected != null ? selected.GetComponent<InputField>() : null;
            if (field != null)
            {
                field.Select(this);
            }
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}

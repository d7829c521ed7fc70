// Stand-in for Unity's Slider (UnityEngine.UI), written for this project: a value kept between
// minValue and maxValue; a change calls onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public float minValue = 0f;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float current;

        public float value
        {
            get { return current; }
            set
            {
                float next = Mathf.Clamp(value, minValue, maxValue);
                if (next == current)
                {
                    return;
                }
                current = next;
                onValueChanged.Invoke(next);
            }
        }
    }
}

// Stand-in for TextMesh Pro's UI text (TMPro), written for this project: a component holding the
// text it shows.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

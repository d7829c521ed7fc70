// Stand-in for Unity's Text and Image (UnityEngine.UI), written for this project: nothing is drawn;
// a Text keeps its string and both can be enabled or disabled (Behaviour.enabled).
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
    }
}

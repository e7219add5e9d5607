// Stand-in for TextMesh Pro: a text component that keeps its text, colour and font size (no rendering).
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField] private string textValue = "";
        [SerializeField] private Color colorValue = Color.white;

        public string text
        {
            get => textValue;
            set => textValue = value;
        }

        public Color color
        {
            get => colorValue;
            set => colorValue = value;
        }
    }
}

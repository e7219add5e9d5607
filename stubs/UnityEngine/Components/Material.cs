// Stand-in for Unity's Material: keeps the colours, floats and texture offsets set on it by property name.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Needs no shader and keeps every value in its own dictionaries. Unity's Material has no
    /// parameterless constructor. An unset colour reads as white here.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material()
        {
            name = "Material";
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color value;
            return colors.TryGetValue(propertyName, out value) ? value : Color.white;
        }

        public void SetFloat(string propertyName, float value)
        {
            floats[propertyName] = value;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 value;
            return offsets.TryGetValue(propertyName, out value) ? value : Vector2.zero;
        }
    }
}

// Stand-in for Unity's Rect and Bounds: 2D rectangles and axis-aligned boxes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Rect stores x, y, width and height. Setting xMin or yMin keeps the opposite edge and changes
    /// the size: xMin 2→3 with width 5 makes width 4. xMax and yMax change only the size. Contains
    /// includes the min edges and excludes the max ones. Bounds stores the centre and half-size,
    /// and derives min, max and size from them.
    /// </summary>
    public struct Rect : IEquatable<Rect>
    {
        private float xMinValue;
        private float yMinValue;
        private float widthValue;
        private float heightValue;

        public Rect(float x, float y, float width, float height)
        {
            xMinValue = x;
            yMinValue = y;
            widthValue = width;
            heightValue = height;
        }

        public float x { get => xMinValue; set => xMinValue = value; }
        public float y { get => yMinValue; set => yMinValue = value; }
        public float width { get => widthValue; set => widthValue = value; }
        public float height { get => heightValue; set => heightValue = value; }

        public Vector2 center
        {
            get => new Vector2(xMinValue + widthValue / 2f, yMinValue + heightValue / 2f);
            set
            {
                xMinValue = value.x - widthValue / 2f;
                yMinValue = value.y - heightValue / 2f;
            }
        }

        public float xMin
        {
            get => xMinValue;
            set
            {
                float old = xMax;
                xMinValue = value;
                widthValue = old - xMinValue;
            }
        }

        public float yMin
        {
            get => yMinValue;
            set
            {
                float old = yMax;
                yMinValue = value;
                heightValue = old - yMinValue;
            }
        }

        public float xMax
        {
            get => xMinValue + widthValue;
            set => widthValue = value - xMinValue;
        }

        public float yMax
        {
            get => yMinValue + heightValue;
            set => heightValue = value - yMinValue;
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));

        public bool Equals(Rect other) => x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1);
        public override string ToString() => "(x:" + Fmt.F1(x) + ", y:" + Fmt.F1(y) + ", width:" + Fmt.F1(width) + ", height:" + Fmt.F1(height) + ")";
    }

    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 centerValue;
        private Vector3 extentsValue;

        public Bounds(Vector3 center, Vector3 size)
        {
            centerValue = center;
            extentsValue = size * 0.5f;
        }

        public Vector3 center { get => centerValue; set => centerValue = value; }
        public Vector3 extents { get => extentsValue; set => extentsValue = value; }
        public Vector3 size { get => extentsValue * 2f; set => extentsValue = value * 0.5f; }
        public Vector3 min { get => centerValue - extentsValue; set => SetMinMax(value, max); }
        public Vector3 max { get => centerValue + extentsValue; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extentsValue = (max - min) * 0.5f;
            centerValue = min + extentsValue;
        }

        public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);

        public bool Equals(Bounds other) => centerValue.Equals(other.centerValue) && extentsValue.Equals(other.extentsValue);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => centerValue.GetHashCode() ^ (extentsValue.GetHashCode() << 2);
        public override string ToString() => "Center: " + centerValue + ", Extents: " + extentsValue;
    }
}

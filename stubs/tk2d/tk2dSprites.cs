// Stand-in for 2D Toolkit sprites: tk2d sprite components that keep their colour, scale, sliced dimensions and sprite definition (no drawing).
using UnityEngine;

public class tk2dSpriteDefinition
{
    public Vector2 texelSize = new Vector2(0.01f, 0.01f);
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] private Color spriteColor = Color.white;
    [SerializeField] private Vector3 spriteScale = Vector3.one;
    public tk2dSpriteDefinition spriteDefinition = new tk2dSpriteDefinition();

    public Color color
    {
        get => spriteColor;
        set => spriteColor = value;
    }

    public Vector3 scale
    {
        get => spriteScale;
        set => spriteScale = value;
    }

    public tk2dSpriteDefinition GetCurrentSpriteDef() => spriteDefinition;

    protected virtual Vector2 BaseSize => new Vector2(1f, 1f);

    public Bounds GetBounds()
    {
        Vector2 size = BaseSize;
        // The bounds here always sit at the origin on a base of 1 by 1 times scale (sliced:
        // dimensions times texel size), whereas 2D Toolkit takes a sprite's bounds from its sprite
        // definition.
        return new Bounds(Vector3.zero, new Vector3(size.x * spriteScale.x, size.y * spriteScale.y, 0f));
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    [SerializeField] private Vector2 sliceDimensions = new Vector2(100f, 100f);

    public Vector2 dimensions
    {
        get => sliceDimensions;
        set => sliceDimensions = value;
    }

    protected override Vector2 BaseSize => Vector2.Scale(sliceDimensions, GetCurrentSpriteDef().texelSize);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}

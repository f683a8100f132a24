using UnityEngine;

/// <summary>
/// Class for generating a centered quad mesh from a spriteRenderer's sprite, mapping the given uv range inside the sprite
/// </summary>
public class SpriteMesh
{
    private Mesh mesh;

    public SpriteMesh()
    {
        mesh = new Mesh();
    }

    /// <summary>
    /// Returns null when there is no renderer, sprite or texture, and otherwise the same Mesh
    /// object every call, with its data overwritten.
    /// </summary>
    public Mesh Get(SpriteRenderer spriteRenderer, Vector2 size, Vector2 uv0, Vector2 uv1)
    {
        if (spriteRenderer == null)
        {
            return null;
        }

        Sprite sprite = spriteRenderer.sprite;
        if (sprite == null || sprite.texture == null)
        {
            return null;
        }

        Texture2D texture = sprite.texture;
        // textureRect is in pixels, which is why it is divided by the texture size just below.
        Rect spriteRect = sprite.textureRect;

        // Sprite area in normalized texture space
        Rect uvRect = new Rect(
            spriteRect.x / texture.width,
            spriteRect.y / texture.height,
            spriteRect.width / texture.width,
            spriteRect.height / texture.height);

        // How many times the sprite fits into its texture
        Vector2 scale = new Vector2(texture.width / spriteRect.width, texture.height / spriteRect.height);

        // Convert the size into world units
        size.x /= scale.x;
        // Example: a 256x128 texture holding a 64x64 sprite gives scale (4, 2), so an input size
        // of (1, 1) becomes (0.25, 0.5) here.
        size.y /= scale.y;
        // Continuing that example at 100 pixels per unit, x becomes 0.25 * 256 / 200 = 0.32, a
        // half-width, because vertices run from -size to +size.
        size.x *= texture.width / (sprite.pixelsPerUnit * 2f);
        size.y *= texture.height / (sprite.pixelsPerUnit * 2f);

        mesh.vertices = new Vector3[]
        {
            new Vector3(-size.x, -size.y),
            new Vector3(size.x, -size.y),
            new Vector3(size.x, size.y),
            new Vector3(-size.x, size.y)
        };
        // Two triangles share the 0-2 diagonal; the 0-1-2 winding matches the vertex order above.
        mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };

        Vector2[] uvs = new Vector2[]
        {
            new Vector2(uvRect.x + uvRect.width * uv0.x, uvRect.y + uvRect.height * uv0.y),
            new Vector2(uvRect.x + uvRect.width * uv1.x, uvRect.y + uvRect.height * uv0.y),
            new Vector2(uvRect.x + uvRect.width * uv1.x, uvRect.y + uvRect.height * uv1.y),
            new Vector2(uvRect.x + uvRect.width * uv0.x, uvRect.y + uvRect.height * uv1.y)
        };
        // uv0 and uv1 are fractions (0 to 1) of the sprite's own area, mapped into that area of
        // the texture, not of the whole texture.
        mesh.uv = uvs;

        return mesh;
    }
}

// Plain stand-in for Jelly Sprites' UnityJellySprite (with the game's SetTransformScale): it draws
// and simulates nothing, it holds the sprite, the central point Sphere keeps on its own position,
// and the scales the game last set.
using UnityEngine;

public class UnityJellySprite : MonoBehaviour
{
    public Sprite m_Sprite;

    /// <summary>The body at the jelly's centre; null until the scene gives it one.</summary>
    public GameObject CentralPoint;

    public float MeshScale = 1f;
    public float RigidbodyScale = 1f;

    /// <summary>The sprite shown: m_Sprite as it was at the last ReInitMaterial.</summary>
    public Sprite MaterialSprite { get; private set; }

    public void ReInitMaterial()
    {
        MaterialSprite = m_Sprite;
    }

    public void SetTransformScale(float meshScale, float rigidbodiesScale)
    {
        MeshScale = meshScale;
        RigidbodyScale = rigidbodiesScale;
    }
}

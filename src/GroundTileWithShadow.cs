/*
 * On the ground tile prefab that casts a shadow: the root holds no SpriteRenderer, child 0 is the
 * shadow and sr is the tile's own renderer, which MapGenerator gives the tile's sprite.
 */
using UnityEngine;

public class GroundTileWithShadow : MonoBehaviour
{
    public SpriteRenderer sr;
}

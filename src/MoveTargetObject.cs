/*
 * Holds the marker and shadow sprite renderers that MoveTarget recolors and moves each frame.
 */
using UnityEngine;

public class MoveTargetObject : MonoBehaviour
{
    public SpriteRenderer SpriteRenderer;
    public SpriteRenderer SpriteRendererShadow;

    void Start()
    {
    
    }
}

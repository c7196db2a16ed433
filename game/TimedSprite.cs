/*
 * Shows a given sprite and tint, and can hand a lifespan to a Temporary component.
 */
using UnityEngine;

public class TimedSprite : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Temporary temporary;
    
    public void Init(Sprite sprite, Color color, float duration = -1f)
    {
        spriteRenderer.sprite = sprite;
        spriteRenderer.color = color;
        // A duration of zero or less, including the -1 default, leaves the Temporary component as
        // it was.
        if (duration > 0)
        {
            temporary.mLifespan = duration;
            temporary.enabled = true;
        }
    }
}

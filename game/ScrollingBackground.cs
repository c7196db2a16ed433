/*
 * Moves a row of sprites steadily left and moves each sprite that has passed far enough left to
 * the right end of the row, so the strip scrolls without end. spriteRendererWidths matches
 * spriteRenderers by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollingBackground : MonoBehaviour
{
    public List<SpriteRenderer> spriteRenderers;
    public List<int> spriteRendererWidths;

    public float MOVE_SPEED = 10f;

    // Use this for initialization
    void Start ()
    {
        // Places the sprites end to end from -450, each starting where the one before it ends.
        float x = -450;

        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].transform.SetLocalPositionX(x);

            x += spriteRendererWidths[i];
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        float speed = Time.deltaTime * MOVE_SPEED;

        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].transform.SetLocalPositionX(spriteRenderers[i].transform.localPosition.x - speed);

            // Example with three sprites 100 wide: at x = -131 the next sprite is at -31, so the
            // new x is -31 + 300 - 100 = 169. That moves the sprite forward by the total width.
            if (spriteRenderers[i].transform.localPosition.x < -(1.3f * spriteRendererWidths[i]))
            {
                float x = NextRenderer(i).transform.localPosition.x + TotalWidth() - spriteRendererWidths[i];
                spriteRenderers[i].transform.SetLocalPositionX(x);
            }
        }
    }

    SpriteRenderer NextRenderer(int index)
    {
        index++;

        // After the last sprite this wraps to the first, so the last sprite is placed after sprite
        // 0.
        if(index > spriteRenderers.Count-1)
        {
            index = 0;
        }

        return spriteRenderers[index];
    }

    float TotalWidth()
    {
        float x = 0;

        for (int i = 0; i < spriteRendererWidths.Count; i++)
        {
            x += spriteRendererWidths[i];
        }

        return x;
    }
}

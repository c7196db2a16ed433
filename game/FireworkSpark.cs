/*
 * Moves one spark outward from the burst point and then lets it sink while fading out. Init,
 * Descend and CleanUp run in order through tween completion callbacks, and the spark then destroys
 * itself.
 */
using DG.Tweening;
using UnityEngine;

public class FireworkSpark : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    private Vector3 endPoint;
    private Color theColor;
    private Color endColor;

    private float time;

    public void Init (Color color, float radius)
    {
        theColor = color;
        // Same RGB with alpha 0, so the fade removes only opacity and keeps the hue.
        endColor = new Color(theColor.r, theColor.g, theColor.b, 0);

        spriteRenderer.color = theColor;

        endPoint = Helpers.CirclePoint(Helpers.RandomFloatFromRangeInclusive(0, 1), radius, transform.position);

        transform.DOMove(endPoint, 1).SetEase(Ease.OutQuad).OnComplete(Descend);
    }

    private void Descend()
    {
        transform.DOMoveY(transform.position.y - 25, 1.8f).SetEase(Ease.InSine).OnComplete(CleanUp);
        // Runs alongside the 1.8-second drop, so the spark reaches full transparency just as
        // CleanUp runs.
        DOVirtual.Float(0, 1, 1.8f, (float fValue) => { spriteRenderer.color = Color.Lerp(theColor, endColor, fValue); });
    }

    private void CleanUp()
    {
        gameObject.DestroySelf();
    }
}

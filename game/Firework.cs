/*
 * Animates a single rocket sprite that rises, sinks slightly and bursts into FireworkSpark
 * instances. Init starts a DOTween chain in which each tween's OnComplete starts the next stage,
 * ending with the rocket destroying itself.
 */
using DG.Tweening;
using UnityEngine;

public class Firework : MonoBehaviour
{
    private Color theColor;
    private FireworkSpark spark;

    public void Init(float minYmove = 400, float maxYMove = 600, float minTime = 1.5f, float maxTime = 2.5f, Color fwColor = default(Color))
    {
        theColor = fwColor;
        // default(Color) is transparent black, so passing exactly that, or nothing, picks a random
        // opaque colour.
        if (fwColor == default(Color))
        {
            theColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
        }

        GetComponent<SpriteRenderer>().material.color = theColor;
        // Rises 400 to 600 units over 1.5 to 2.5 seconds, easing out so it slows near the top.
        transform.DOMoveY(transform.position.y + Helpers.RandomFloatFromRangeInclusive(minYmove, maxYMove), Helpers.RandomFloatFromRangeInclusive(minTime, maxTime)).SetEase(Ease.OutQuad).OnComplete(MoveDown);
    }

    private void MoveDown()
    {
        transform.DOMoveY(transform.position.y - 25, 0.7f).SetEase(Ease.InQuad).OnComplete(Explode);
    }

    private void Explode()
    {
        SoundManager.Instance.PlaySound("fireworkExplode");

        for (int i = 0; i < 20; i++)
        {
            // Sparks are parented to the rocket's parent, not the rocket, so they live on after
            // the rocket is destroyed below.
            spark = Helpers.CreateInstance<FireworkSpark>("FireworkSpark", transform.parent);
            spark.transform.position = transform.position;

            spark.Init(theColor, Helpers.RandomFloatFromRangeInclusive(30, 400));
        }

        gameObject.DestroySelf();
    }
}

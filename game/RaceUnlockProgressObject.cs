/*
 * Holds scene references for a race unlock progress display.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class RaceUnlockProgressObject : MonoBehaviour
{
    public TextMeshPro progressText;
    public SpriteRenderer trophyRenderer;
    public GameObject goldParticle;
}

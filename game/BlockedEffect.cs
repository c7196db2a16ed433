using DG.Tweening;
using TMPro;
using UnityEngine;

public class BlockedEffect : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}

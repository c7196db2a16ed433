/*
 * Shows a row of ten card objects that drift left each frame while two sun transforms move right,
 * and rebuilds the row on start and whenever the N key is released. NewCards puts both suns back
 * at fixed start x positions and destroys every existing child of this transform before creating
 * the new cards.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;

public class CardCarosel : MonoBehaviour
{
    public Transform sun;
    public Transform singleSun;

    void Start()
    {
        NewCards();
    }

    void NewCards()
    {
        sun.transform.SetLocalPositionX(-439);
        singleSun.transform.SetLocalPositionX(-4000);
        foreach (Transform child in transform)
        {
            child.gameObject.DestroySelf();
        }

        // Twelve types are listed, but the loop below takes only the first ten, in order.
        List<CardType> cardTypes = new List<CardType>();
        cardTypes.Add(CardType.OrbitalLab);
        cardTypes.Add(CardType.RockWorld);
        cardTypes.Add(CardType.UnderwaterColony);
        cardTypes.Add(CardType.FuelDepot);
        cardTypes.Add(CardType.Metropolis);
        cardTypes.Add(CardType.JungleWorld);

        cardTypes.Add(CardType.OrbitalLab);
        cardTypes.Add(CardType.RockWorld);
        cardTypes.Add(CardType.UnderwaterColony);
        cardTypes.Add(CardType.FuelDepot);
        cardTypes.Add(CardType.Metropolis);
        cardTypes.Add(CardType.JungleWorld);

        // Cards sit 155 units apart starting at x = -300, so the tenth card lands at -300 + 9 ×
        // 155 = 1095.
        float xOffset = -300;

        for (int i = 0; i < 10; i++)
        {
            CardObject card = Helpers.CreateInstance<CardObject>("Card", transform);
            card.SetCard(new Card(cardTypes[0]));
            cardTypes.RemoveAt(0);

            card.transform.SetLocalPositionX(xOffset);
            card.transform.localScale = Vector3.one;
            card.gameObject.SetLayerRecursively(0);
            card.costText.text = string.Empty;
            xOffset += 155;
            
        }
    }

    /// <summary>
    /// Every movement is a fixed step per frame and is not scaled by Time.deltaTime, so speed
    /// follows the frame rate.
    /// </summary>
    void Update()
    {
        foreach (Transform child in transform)
        {
            child.transform.SetLocalPositionX(child.transform.localPosition.x - 0.2f);
        }

        sun.transform.SetLocalPositionX(sun.transform.localPosition.x + 4);
        singleSun.transform.SetLocalPositionX(singleSun.transform.localPosition.x + 10);

        if (Input.GetKeyUp(KeyCode.N))
        {
            NewCards();
        }
    }
}

/*
 * Renders each card type in turn and saves a PNG snapshot of it. OnPostRender runs on the camera
 * this component is attached to and drives a 0.6-second cycle. At the start of the cycle,
 * ShowNextCard replaces the shown card. After 0.5 s, TakeShot reads a screen region into a texture
 * and writes it under Application.dataPath. The timer then resets.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CardGrabber : MonoBehaviour
{
    CardObject cardObject;
    public List<CardType> cardTypes;
    float timer;

    int index = 0;

    bool cardShown = false;
    bool shotTaken = false;

    void Start()
    {
        GetCardTypes();
    }

    void GetCardTypes()
    {
        cardTypes.Clear();
        foreach (CardType type in Enum.GetValues(typeof(CardType)))
        {
            // Only enum values below 1000 are kept, and four non-card types are removed
            // afterwards.
            if((int)type < 1000)
            {
                cardTypes.Add(type);
            }
        }

        cardTypes.Remove(CardType.None);
        cardTypes.Remove(CardType.OpenSpace);
        cardTypes.Remove(CardType.DevelopedWorld);
        cardTypes.Remove(CardType.Locked);
    }

    void OnPostRender()
    {
        timer += Time.deltaTime;

        if(timer >= 0 && !cardShown)
        {
            cardShown = true;
            if(index < cardTypes.Count)
            {
                ShowNextCard();
            }
        }

        if (timer > .5f && !shotTaken)
        {
            shotTaken = true;
            TakeShot();
        }

        if (timer > .6f)
        {
            cardShown = false;
            shotTaken = false;
            timer = 0;
        }
    }

    void ShowNextCard()
    {
        if(cardObject != null)
        {
            cardObject.gameObject.DestroySelf();
        }

        CardType type = cardTypes[index];

        cardObject = Helpers.CreateInstance<CardObject>("Card", transform);
        cardObject.SetCard(new Card(type));
        cardObject.transform.SetLocalPositionX(135);
        cardObject.transform.SetLocalPositionY(200);
        index++;
    }

    /// <summary>
    /// ShowNextCard has already advanced index, so the first card is saved as 1.png. Once the list
    /// is exhausted, each cycle rewrites the file for the last index.
    /// </summary>
    void TakeShot()
    {
        int width = 200;
        int height = 300;

        int x = 60;
        int y = 100;

            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

            // Reading pixels in OnPostRender captures the frame this camera has just rendered,
            // taking a 200 × 300 region whose corner is at (60, 100).
            tex.ReadPixels(new Rect(x, y, width, height), 0, 0);

            tex.Apply();

            byte[] bytes = tex.EncodeToPNG();
            Destroy(tex);

            File.WriteAllBytes(Path.Combine(Application.dataPath, index + ".png"), bytes);
    }
}

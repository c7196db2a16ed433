/*
 * Keeps one randomly picked space backdrop under this object, destroying the previous one each
 * time SwitchScene runs. The chosen prefab is reset to this object's origin and scale, moved to
 * layer 9, and its flickering stars scroll faster sideways.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpaceSceneManager : Singleton<SpaceSceneManager>
{
    public GameObject currentScene;
    List<int> sceneNumbers = new List<int> { 1, 3, 4, 5, 6, 7, 8, 9, 10 };
    void Update()
    {

    }

    public void SwitchScene()
    {
        if (currentScene != null)
        {
            currentScene.DestroySelf();
        }

        // The shuffle reorders the list itself, so index 0 is a random pick from the listed
        // numbers.
        Helpers.Shuffle(sceneNumbers);
        currentScene = Helpers.Create("SpaceScene" + sceneNumbers[0].ToString(), transform, false);
        currentScene.transform.localPosition = Vector3.zero;
        currentScene.transform.localScale = Vector3.one;
        currentScene.SetLayerRecursively(9);

        foreach (StarFlickering s in currentScene.gameObject.GetComponentsInChildren<StarFlickering>())
        {
            // Triples the horizontal scroll speed, so 0.5 becomes 1.5.
            s.scrollSpeed.x *= 3;
        }

    }
}

/*
 * Returns to the main menu through the shared Game instance.
 */
using UnityEngine;

public class ButtonQuit : MonoBehaviour
{
    private void LoadMainMenu()
    {
        Game.Instance.LoadMainMenu();
    }
}

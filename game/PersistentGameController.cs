/*
 * Made by SaveManager on its first use and kept across scene loads. SaveManager writes its files
 * at most once a second (saveDelay) and reads them back at most once a second (loadDelay); this
 * counts both delays down in real time. When the save delay runs out, what was set meanwhile (and
 * so not written) is written out. On quit the values are written at once, and again as the program
 * ends, for the quit handlers that run after this one (a game quit midway is saved as a loss).
 */
using UnityEngine;

public class PersistentGameController : MonoBehaviour
{
    void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (SaveManager.loadDelay > 0)
            SaveManager.loadDelay -= Time.unscaledDeltaTime;

        if (SaveManager.saveDelay > 0)
        {
            SaveManager.saveDelay -= Time.unscaledDeltaTime;
            if (SaveManager.saveDelay <= 0)
                Flush();
        }
    }

    void OnApplicationQuit()
    {
        Flush();
        System.AppDomain.CurrentDomain.ProcessExit += (sender, args) => Flush();
    }

    // Writes the values now; the delay is left at 0, as the files then match what is in memory.
    void Flush()
    {
        SaveManager.saveDelay = 0;
        SaveManager.SaveGame();
        SaveManager.saveDelay = 0;
    }
}

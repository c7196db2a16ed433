/*
 * Shows one leaderboard of the online platform, best first, each time it is shown. The board is
 * named in the scene, by ScreenIzu, or by a subclass (LastWeekIzuLeaderboard).
 */
using TMPro;
using UnityEngine;

public class SingleLeaderboard : MonoBehaviour
{
    public string leaderboardName;
    public TextMeshPro entriesText;

    public virtual string GetLeaderboardName()
    {
        return leaderboardName;
    }

    void OnEnable()
    {
        Show();
    }

    public void Show()
    {
        var entries = LeaderboardManager.GetLeaderboardEntries(GetLeaderboardName());
        string text = entries.Count > 0 ? string.Empty : "No scores yet";
        for (int i = 0; i < entries.Count; i++)
        {
            text += string.Format("{0}. {1}  {2}\n", i + 1, entries[i].name, entries[i].rank);
        }
        entriesText.text = text;
    }
}

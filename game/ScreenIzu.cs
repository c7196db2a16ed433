/*
 * The weekly challenge (Izu mode) screen: shows the week, its homeworld and card pool and the
 * week's leaderboard. Play starts a game in Izu mode with the race of the week's homeworld; a
 * finished (or abandoned) Izu game posts its score to the leaderboard named here.
 */
using System.Linq;
using TMPro;

public class ScreenIzu : MainMenuScreen
{
    public TextMeshPro weekText;
    public SingleLeaderboard leaderboard;

    public static string GetLeaderboardName()
    {
        return "IzuMode" + RaceManager.GetWeekString();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        weekText.text = string.Format("Week {0}\nHomeworld: {1}\nCards: {2}", RaceManager.GetWeekString(),
            Card.GetTitleText(RaceManager.GetWeeklyHomeworld()), string.Join(", ", RaceManager.GetWeeklyPlayerCards().Select(Card.GetTitleText)));
        leaderboard.leaderboardName = GetLeaderboardName();
        leaderboard.Show();
    }

    void PlayIzuClicked()
    {
        Game.gameMode = GameMode.IzuMode;
        Game.hardcoreMode = false;
        Game.randomClicked = false;
        Game.currentRace = RaceManager.GetWeeklyRace();
        MainMenu.Instance.LoadGame();
    }
}

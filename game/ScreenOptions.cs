/*
 * The options screen. Besides the volume (VolumeControl) it holds the settings that a game reads
 * as it starts (practice mode, accessibility mode, tablet mode), each a button that turns it on or
 * off, and the placement match start that RankManager's tip sends players here for: a game with
 * the chosen race whose result can set its rank.
 */
using TMPro;

public class ScreenOptions : MainMenuScreen
{
    public TextMeshPro practiceText;
    public TextMeshPro accessibilityText;
    public TextMeshPro tabletText;

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateTexts();
    }

    void TogglePracticeMode() { Toggle("practiceModeEnabled"); }
    void ToggleAccessibilityMode() { Toggle("accessibilityModeEnabled"); }
    void ToggleTabletMode() { Toggle("tabletModeEnabled"); }

    void Toggle(string key)
    {
        SaveManager.SetBool(key, !SaveManager.GetBool(key, false));
        UpdateTexts();
    }

    void UpdateTexts()
    {
        practiceText.text = "Practice Mode: " + OnOff("practiceModeEnabled");
        accessibilityText.text = "Accessibility Mode: " + OnOff("accessibilityModeEnabled");
        tabletText.text = "Tablet Mode: " + OnOff("tabletModeEnabled");
    }

    static string OnOff(string key)
    {
        return SaveManager.GetBool(key, false) ? "On" : "Off";
    }

    void PlacementMatchClicked()
    {
        Game.gameMode = GameMode.PlacementMatch;
        Game.hardcoreMode = false;
        Game.randomClicked = false;
        MainMenu.Instance.LoadGame();
    }
}

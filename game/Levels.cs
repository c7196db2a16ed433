/*
 * Builds the tutorial puzzle catalogue once and tracks which puzzles the player has cleared. Init
 * fills the static dictionary with Level records keyed 1, 2, 3 and so on, in the order they are
 * created. It then loads the completion string, which holds one character per level at index key
 * minus one. LevelCompleted and ResetSave write that string back to PlayerPrefs under
 * "levelsCompleted", and IsComplete rereads it before answering. LevelCompleted edits the
 * in-memory string, so Init, ResetSave or IsComplete must have set it first; until then it is
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One puzzle's setup: a board layout plus the overrides Init applies. Fields that are not set keep
/// the defaults below. A level that only sets layout and text therefore starts in the light world
/// with three captains and ten turns.
/// </summary>
public class Level {
	/// <summary>
	/// Board rows as strings, one string per row, in the order written.
	/// </summary>
	public string[] layout;
	public bool darkWorld = false;
	public string levelText = "";
	public int numCaptains = 3;
	public int startingTurns = 10;
	public string levelName = "";
}

public static class Levels {
	/// <summary>
	/// Maps level number to Level. Keys start at 1 and rise by one per level. The guard in Init
	/// relies on this being empty only before the first fill.
	/// </summary>
	public static Dictionary<int, Level> dict = new Dictionary<int, Level>();

	/// <summary>
	/// One character per level at index level number minus one; only 'y' counts as cleared.
	/// LoadLevelsCompleted pads it with 'n' up to dict.Count.
	/// </summary>
	public static string levelsCompleted;

	/// <summary>
	/// Each block creates a fresh Level, sets only the fields that differ from the defaults, adds
	/// it under the current i and increments i. A block's position therefore decides its level
	/// number. Moving a block renumbers it and every later level, and shifts which save character
	/// belongs to each of them.
	/// </summary>
	public static void Init() {
		// Lets Init be called repeatedly. Without this return, a second call would reach dict.Add
		// with key 1 again, and Dictionary.Add throws ArgumentException on a duplicate key. The
		// return also skips LoadLevelsCompleted.
		if (dict.Count > 0) {
			return;
		}
		// Level numbers start at 1, matching the level-1 indexing used by LevelCompleted and
		// IsComplete.
		int i = 1;
		
		
		
		
		Level level;
		string[] layout;
		// Level 1 raises numCaptains to 4 and leaves startingTurns at the default 10.
		level = new Level();
		layout = new string[] {
			"________",
			"________",
			"___ooo__",
			"________",
			"___owo__",
			"________",
			"____w___",
			"________"
		};
		level.layout = layout;
		level.numCaptains = 4;
		level.levelText = "Click on one of your Warriors (black axe icons), then click to move and attack. Try not to attack your own units!";
		dict.Add(i, level);
		i++;
		// Level 2 has a single captain and a single turn.
		level = new Level();
		layout = new string[] {
			"________",
			"________",
			"____o___",
			"________",
			"__o_w_o_",
			"________",
			"____o___",
			"________"
		};
		level.layout = layout;
		level.levelText = "You have a only one turn to beat the level (shown in top right)! Kill the captain (marked with a star) to win.";
		level.startingTurns = 1;
		level.numCaptains = 1;
		dict.Add(i, level);
		i++;
		// Level 3 overrides nothing beyond layout and text, so it gets 3 captains and 10 turns.
		level = new Level();
		layout = new string[] {
			"________",
			"________",
			"_i___i__",
			"__i_w___",
			"___w____",
			"_____o__",
			"________",
			"________",
		};
		level.layout = layout;
		level.levelText = "Imps move 1-2 spaces diagonally. You can hold right click on any enemy to see the spaces that they can attack.";
		dict.Add(i, level);
		i++;
		// Level 4 allows one turn and sets five captains.
		level = new Level();
		layout = new string[]{
			"________",
			"_____o__",
			"_____o__",
			"_____o__",
			"____c___",
			"________",
			"________",
			"c__ii___"
		};
		level.layout = layout;
		level.levelText = "The Cavalry leaps one space and then stabs in any direction. Beat the level in just one turn! (HINT: You can leap onto enemies!)";
        level.startingTurns = 1;
        level.numCaptains = 5;
        dict.Add(i, level);
		i++;
		// Level 5 keeps every numeric default.
		level = new Level();
		layout = new string[]{
			"________",
			"________",
			"________",
			"________",
			"________",
			"________",
			"oo______",
			"cioo____"
			
		};
		level.layout = layout;
		level.levelText = "The cavalry MUST move on it's turn! You might need to be a bit creative in your approach!";
		dict.Add(i, level);
		i++;
		// Level 6 allows one turn and keeps the default three captains.
		level = new Level();
		layout = new string[]{
			"________",
			"________",
			"___i_o__",
			"____i___",
			"___o_o__",
			"________",
			"____m___",
			"w_______"
			
		};
		level.layout = layout;
		level.levelText = "Stand and deliver! The mage conjures a powerful blast when he stands still (or walks one space)";
		level.startingTurns = 1;
		dict.Add(i, level);
		i++;
		// Level 7 allows four turns with the default three captains.
		level = new Level();
		layout = new string[]{
			"_______c",
			"________",
			"________",
			"________",
			"o_i_____",
			"__i_____",
			"________",
			"mo______"
			
		};
		level.layout = layout;
		level.startingTurns = 4;
		level.levelText = "In a dire situation, the mage can dash forward and strike with his staff!";
        dict.Add(i, level);
		i++;
        // Levels 8 through 11 each allow one turn; their captain counts are 4, 4, 2 and 7.
        level = new Level();
        layout = new string[]{
            "________",
            "_o______",
            "________",
            "________",
            "________",
            "____o___",
            "____o_w_",
            "____o__z"
		};
        level.layout = layout;
        level.startingTurns = 1;
		level.numCaptains = 4;
		level.levelText = "The Wizard lets you teleport units across the map! Attack the near enemies with the Warrior, then use the Wizard to teleport him.";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "________",
            "_o______",
            "_o_w____",
            "_o______",
            "________",
            "________",
            "____o___",
            "_______z"
        };
        level.layout = layout;
        level.startingTurns = 1;
        level.numCaptains = 4;
        level.levelText = "This can work the other way as well. Attack three Orcs with the Warrior, then teleport him back to your Wizard.";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "________",
            "_o______",
            "________",
            "________",
            "________",
            "________",
            "______o_",
            "_______z"
        };
        level.layout = layout;
        level.numCaptains = 2;
        level.startingTurns = 1;
        level.levelText = "If you swap two ENEMIES with the Wizard, it will kill them both! (enemy+ally will just swap)\n\nNOTE: Right click on ANY square to see its mirror.";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "________",
            "________",
            "________",
            "________",
            "________",
            "_oo_____",
            "_oo_wp__",
            "_ooi____"
        };
        level.layout = layout;
        level.numCaptains = 7;
        level.startingTurns = 1;
      level.levelText = "The Paladin refreshes allies 1 space in every direction. \n\nAttack the Orcs with the Warrior, then attack the Imp with the Paladin to refresh.";
        dict.Add(i, level);
        i++;
        // Level 12 keeps all defaults.
        level = new Level();
        layout = new string[]{
            "p_______",
            "________",
            "________",
            "________",
            "________",
            "________",
            "oo______",
            "wo______"
        };
        level.layout = layout;
        level.levelText = "When you lose your last attacking unit (Warrior or Cavalry), one of your other units will reroll so you have at least one!";
        dict.Add(i, level);
        i++;
        // Level 13 is the last block that leaves darkWorld at false; it sets six captains and
        // keeps ten turns.
        level = new Level();
        layout = new string[]{
			  "__o__o_z",
              "________",
              "__o_____",
              "_o___i__",
              "o_______",
              "___o____",
              "_w______",
              "_o0__i__"};
        level.layout = layout;
        level.numCaptains = 6;
        level.levelText = "You're ready to play Light World for Rank! Free the prisoner by attacking the prison and clear the board, then return to the main menu and press 'Play' to put your skills to the test!";
        dict.Add(i, level);
        i++;
		// From level 14 on, each block sets darkWorld = true explicitly, because the field
		// defaults to false. A dark-world block that omitted it would produce a light-world level.
		level = new Level();
        layout = new string[]{
            "____n___",
            "_______n",
            "b_____n_",
            "_______n",
            "________",
            "_n______",
			"____b___",
			"_n______"
		};
		level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 6;
        level.startingTurns = 3;
        level.levelText = "Both your Barbarian and the enemy Cultists can walk directly from one side of the board to the other.";
		dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "________",
            "_nns____",
            "_n1n____",
            "_nen____",
            "________",
            "________",
            "____s___",
            "________"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 8;
        level.startingTurns = 3;
        level.levelText = "The Weaver can detonate totems by attacking them. He will not be harmed by totem blasts. His regular attack spawns one.";
        dict.Add(i, level);
        i++;
      // Level 16 sets startingTurns to 10 explicitly, which equals the default.
      level = new Level();
      layout = new string[]{
            "_b____e_",
            "________",
            "_n______",
            "n1______",
            "_______n",
            "___e____",
            "_n____n_",
            "_1n__n1n"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 4;
        level.startingTurns = 10;
        level.levelText = "Totem blasts will kill allies (but not the Weaver). Also, the Weaver's attacks wrap around the screen.";
        dict.Add(i, level);
        i++;
        // Level 17 has one captain and one turn.
        level = new Level();
        layout = new string[]{
            "________",
            "________",
            "__nnn___",
            "___1____",
            "________",
            "________",
            "________",
            "b__f____"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 1;
        level.startingTurns = 1;
        level.levelText = "The Force Mage pushes all units back one space from the center (including diagonals). \n\nAim the blast to smash the totem into the captain.";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "________",
            "e__n__e_",
            "___n____",
            "_nn_nn__",
            "________",
            "________",
            "________",
            "___f____"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 4;
        level.startingTurns = 1;
        level.levelText = "The Force Mage pushes items back one space from the center. Blast the enemies back with the Force Mage, then clean up with the Weavers.";
        dict.Add(i, level);
        i++;
        level = new Level();
             layout = new string[]{
            "________",
            "_n__n___",
            "____u___",
            "__ns_nn_",
            "________",
            "_b______",
            "____f___",
            "________"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 7;
        level.startingTurns = 5;
        level.levelText = "Use your Force Mage for a triple kill, then clean up the stage! \n\nNOTE: The Force mage can refresh allies! \n\nNOTE: The cube will split on death";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "________",
            "________",
            "_____nn_",
            "_f__e_n_",
            "_____nn_",
            "________",
            "_____s__",
            "________"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 6;
        level.startingTurns = 1;
        level.levelText = "Combo Time! Use your Weaver to place a totem between the Cultists, then blast your Weaver into it with the Force Mage! \n\nNOTE: Allies refresh when pushed!";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "____n___",
            "___n_h__",
            "____e___",
            "________",
            "________",
            "__s_____",
            "________",
            "________"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 4;
        level.startingTurns = 2;
        level.levelText = "The beholder shoots every space in a line and column, you can use it to detonate your totems!";
        dict.Add(i, level);
        i++;
        level = new Level();
        layout = new string[]{
            "_n______",
            "_nn_____",
            "__n__h__",
            "________",
            "______s_",
            "________",
            "_l____e_",
            "_n______"};
        level.layout = layout;
        level.darkWorld = true;
        level.numCaptains = 7;
        level.startingTurns = 5;
        level.levelText = "Lancers charge three spaces, then stab a unit next to them. The charge wraps around the screen! \n\nHINT: charge down!";
        dict.Add(i, level);
        i++;
		// Level 23 has four captains and one turn.
		level = new Level();
		layout = new string[]{
			"_en_____",
			"________",
			"______r_",
			"________",
			"n___n_nn",
			"________",
			"______r_",
			"________"};
		level.layout = layout;
		level.darkWorld = true;
		level.numCaptains = 4;
		level.startingTurns = 1;
		level.levelText = "The reaper claims 2 unlucky enemies in his area of effect (which wraps around the screen).";
		dict.Add(i, level);
		i++;
		// Level 24 is the last entry, so dict.Count is 24 after Init and the save string is padded
		// to 24 characters.
		level = new Level();
		layout = new string[]{
			"____h___",
			"________",
			"__b_____",
			"_____r__",
			"____nnn_",
			"_n_n____",
			"_nv____u",
			"__ns____"};
		level.layout = layout;
		level.darkWorld = true;
		level.numCaptains = 4;
		level.startingTurns = 10;
		level.levelText = "The Overlord moves one space in any direction, then promotes a nearby ally to captain. Clear the board and you're ready to play Dark World for Rank!";
		dict.Add(i, level);
		i++;
		// Runs only after every level is added, because the padding loop uses dict.Count to decide
		// how many 'n' characters to append.
		LoadLevelsCompleted();
	}

	/// <summary>
	/// Discards all progress: it rebuilds the string as dict.Count 'n' characters and stores it
	/// immediately. If called before Init, dict.Count is 0 and an empty string is saved.
	/// </summary>
	public static void ResetSave() {
		levelsCompleted = "";
		// Example: with 24 levels the loop appends 24 'n' characters.
		while (levelsCompleted.Length < dict.Count) {
			levelsCompleted+="n";
		}
		PlayerPrefs.SetString("levelsCompleted",levelsCompleted);
	}

	/// <summary>
	/// Reads the stored string, or starts from empty when the key is absent, then pads it. A stored
	/// string longer than dict.Count is kept as is. A shorter one, say 20 characters with 24
	/// levels, gains four 'n' characters at the end, so the extra levels start uncleared.
	/// </summary>
	static void LoadLevelsCompleted() {
		if(PlayerPrefs.HasKey("levelsCompleted"))
			levelsCompleted = PlayerPrefs.GetString("levelsCompleted");
		else
			levelsCompleted="";
		while (levelsCompleted.Length < dict.Count) {
			levelsCompleted+="n";
		}
	}

	/// <summary>
	/// Marks a level cleared by replacing its character with 'y' and saving at once. It works on
	/// the in-memory string without reloading. The level must lie between 1 and the string's
	/// length, since String.Remove throws ArgumentOutOfRangeException otherwise.
	/// </summary>
	public static void LevelCompleted(int level) {
		int pos = level-1;
		// Example: level 3 gives pos 2, so "nnnn" becomes "nnyn". Marking an already cleared level
		// again leaves the string unchanged.
		levelsCompleted = levelsCompleted.Remove(pos, 1).Insert(pos, "y");
		PlayerPrefs.SetString("levelsCompleted",levelsCompleted);
	}

	/// <summary>
	/// Rereads PlayerPrefs on every call, so the answer reflects the last saved value. For
	/// instance, after MainMenu.OneTimeEffects deletes all PlayerPrefs, every level reads as not
	/// cleared.
	/// </summary>
	public static bool IsComplete(int level) {
		LoadLevelsCompleted();
		int pos = level-1;
		// The length check makes levels past the end of the string report false rather than index
		// beyond it.
		return levelsCompleted.Length > pos && levelsCompleted[pos] == 'y';
	}


}

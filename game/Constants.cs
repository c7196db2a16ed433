/*
 * Holds shared game values: the version string, the palettes for team, commander and terrain
 * colours, a far-off position and two integer thresholds. GetTeamColor maps a Team to one of these
 * colours. The colour and number fields are static but not readonly, so a change made anywhere is
 * seen by every later reader, including GetTeamColor.
 */
using UnityEngine;
public class Constants {
	public const string VERSION_NUMBER = "v1.05d";
	internal static Color takeoverGreen = Helpers.Color255(36, 122, 0, 255); 
	internal static Color takeoverRed = Helpers.Color255(189, 78, 78, 255); 
	internal static Color takeoverPurple = Helpers.Color255(102, 154, 80, 255); 
	internal static Color takeoverPuce = Helpers.Color255(128, 68, 68, 255);
	internal static Color takeoverBlue = Helpers.Color255(76, 91, 161, 255);
	internal static Color takeoverOrange = Helpers.Color255(203, 161, 109, 255);
	public static Color takeoverLightGreen = Helpers.Color255(138, 145, 111, 255);
	internal static Color commanderGrey = Color.grey;
	public static Color commanderCoral = Helpers.Color255(219, 77, 77, 255);
	public static Color commanderBlue = Helpers.Color255(88, 158, 158, 255);
	public static Color commanderOrange = Helpers.Color255(174, 98, 5, 255);
	public static Color commanderPink = Helpers.Color255(229, 101, 225, 255);
	public static Color commanderCobalt = Helpers.Color255(38, 38, 38, 255);
	public static Color axesPlains = Helpers.Color255(209, 154, 63, 255);
	public static Color axesWater = Helpers.Color255(77, 112, 126, 255);
	public static Color axesRoad = Helpers.Color255(74, 38, 20, 255);
	/// <summary>
	/// Built from the same first three values as axesRoad, with a last argument of 0 instead of
	/// 255.
	/// </summary>
	public static Color axesRoadClear = Helpers.Color255(74, 38, 20, 0);
	/// <summary>
	/// Built from exactly the same arguments as axesPlains.
	/// </summary>
	public static Color axesGold = Helpers.Color255(209, 154, 63, 255);
	public static Color axesMeat = Helpers.Color255(152, 58, 58, 255);
	public static Color axesStone = Helpers.Color255(89, 106, 98, 255);
	public static Color houseColor = Helpers.Color255(85, 56, 48, 255);
	public static Color axesPurple = Helpers.Color255(109, 26, 109, 255);
	public static Vector3 FAR_POS = new Vector3(10000, 10000, 0);
	public static Color playerColor = Helpers.Color255(51, 51, 34, 255);
	public static int FIRST_SHRINE_NUM = 100; 
	public static int PLACEMENT_MATCH_MAX_RANK = 25; 
	/// <summary>
	/// Player gives playerColor and Enemy gives axesStone. Any other Team value falls through the
	/// switch and gets white. The current field values are returned, so GetTeamColor follows any
	/// reassignment of playerColor or axesStone.
	/// </summary>
	public static Color GetTeamColor(Team team) {
		switch (team) {
			case Team.Player:
				return playerColor;
			case Team.Enemy:
				return axesStone;
		}
		return Color.white;
	}
}

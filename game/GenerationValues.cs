/*
 * Turns a player rank into match settings: round count, board size, control points, enemy and
 * shrine counts, score goals and which titan types are unlocked. Most tables are indexed by rank
 * minus one, and any rank past the end of a table reuses its last entry. These table lookups need
 * a rank of at least 1, because rank 0 gives index -1 and the List indexer throws.
 */
using System.Collections.Generic;
using UnityEngine;
public static class GenerationValues {
	public static int GetNumRounds(int currentRank) {
		// PlacementMatch and IzuMode always get 6 rounds, whatever the rank. Otherwise rank 1 gets
		// 12, dropping by one to 9 at rank 4. Ranks 5 to 9 get 8, ranks 10 to 14 get 7, and rank
		// 15 and up get 6. A rank of 0 or below falls through to 8.
		if (Game.gameMode == GameMode.PlacementMatch || Game.gameMode == GameMode.IzuMode) return 6; 
		if (currentRank >= 15) {
			return 6;
		} else if (currentRank >=10) {
			return 7;
		} else if (currentRank == 1) {
			return 12;
		} else if (currentRank == 2) {
			return 11;
		} else if (currentRank == 3) {
			return 10;
		} else if (currentRank == 4) {
			return 9;
		}
		return 8;
	}

	public static int GetBoardSize(int currentRank) {
		// Any rank below 3, including 0 or a negative rank, gives 4.
		if (currentRank < 3) {
			return 4;
		} else {
			return 5; 
		}
	}

	public static int ControlPoints(int currentRank) {
		List<int> pointList = new List<int> (); 
		pointList.Add (7); 
		pointList.Add (8); 
		pointList.Add (9); 

		int numItems = pointList.Count;
		// Rank 1 gives 7 and rank 2 gives 8; rank 3 and above all give 9.
		if (currentRank - 1 < numItems) {
			return pointList[currentRank-1];
		} else {
			return pointList[numItems-1];
		}
	}

	public static int MinotaursToSpawn(int currentRank) {
		List<int> enemyList = new List<int> (); 
		enemyList.Add (5); 
		enemyList.Add (5); 
		enemyList.Add (5); 
		enemyList.Add (5); 
		enemyList.Add (5); 
		enemyList.Add (6); 
		enemyList.Add (6); 
		enemyList.Add (7); 
		enemyList.Add (7); 

		int numItems = enemyList.Count;
		// Ranks 1 to 5 give 5, ranks 6 and 7 give 6, and rank 8 and up give 7.
		if (currentRank - 1 < numItems) {
			return enemyList[currentRank-1];
		} else {
			return enemyList[numItems-1];
		}
	}

	public static int PlagueMinotaursToSpawn(int currentRank) {
		List<int> enemyList = new List<int> (); 
		enemyList.Add (0); //1
		enemyList.Add (0); 
		enemyList.Add (1); //3
		enemyList.Add (2); //4
		enemyList.Add (2); //5
		enemyList.Add (2); 

		int numItems = enemyList.Count;
		// Ranks 1 and 2 give 0, rank 3 gives 1, and rank 4 onward gives 2.
		if (currentRank - 1 < numItems) {
			return enemyList[currentRank-1];
		} else {
			return enemyList[numItems-1];
		}
	}

	public static int TitansToSpawn(int currentRank) {
		List<int> enemyList = new List<int> (); 
		enemyList.Add (0); //1
		enemyList.Add (0); 
		enemyList.Add (0); //3
		enemyList.Add (0); //4
		enemyList.Add (1); //5

		int numItems = enemyList.Count;
		// Zero until rank 5, then 1 for every higher rank.
		if (currentRank - 1 < numItems) {
			return enemyList[currentRank-1];
		} else {
			return enemyList[numItems-1];
		}
	}

	public static int ShrinesToSpawn(int currentRank) {
		List<int> enemyList = new List<int> (); 
		enemyList.Add (0);
		enemyList.Add (0); 
		enemyList.Add (0); 
		enemyList.Add (0); 
		enemyList.Add (0);
		enemyList.Add (1); 

		int numItems = enemyList.Count;
		// Zero until rank 6, then 1 for every higher rank.
		if (currentRank - 1 < numItems) {
			return enemyList[currentRank-1];
		} else {
			return enemyList[numItems-1];
		}
	}

	public static int PlayerScoreGoal(int currentRank) {
		List<int> scoreList = new List<int> ();
		scoreList.Add (8); //1

		int numItems = scoreList.Count;
		if (currentRank - 1 < numItems) {
			return scoreList[currentRank-1];
		} else {
			// From rank 2 on, the goal is rank plus 7. Ranks 10 to 14 then subtract 3, and rank 15
			// and up subtract 6. For example, rank 9 gives 16, rank 10 gives 17 - 3 = 14, rank 14
			// gives 18, and rank 15 gives 22 - 6 = 16.
			int amount_to_add = currentRank - numItems;
			int last_valid = scoreList [numItems - 1];
			int score_goal = amount_to_add + last_valid;
			if (currentRank >=15) {
				return score_goal - 6;
			} else if (currentRank >= 10) {
				return score_goal - 3;
			} else {
				return score_goal;
			}
		}
	}

	public static int EnemyScoreGoal(int currentRank) {
		List<int> scoreList = new List<int> ();
		scoreList.Add (52); //1
		scoreList.Add (50); 
		scoreList.Add (48); 
		scoreList.Add (46); 
		scoreList.Add (44); 
		scoreList.Add (42); 

		int numItems = scoreList.Count;
		// Starts at 52 and falls by 2 per rank to 42 at rank 6, which every higher rank keeps.
		if (currentRank - 1 < numItems) {
			return scoreList[currentRank-1];
		} else {
			return scoreList[numItems-1];
		}
	}

	public static ActorType UnlockedTitanType(int currentRank) {
		// Only the exact ranks 5, 7 and 8 unlock a type; every other rank returns None.
		switch (currentRank) {
		case 5:
			return ActorType.Golem;
		case 7:
			return ActorType.Serpent;
		case 8:
			return ActorType.Hydra;
		}
		return ActorType.None;
	}

	public static List<ActorType> UnlockedTitanTypes(int currentRank) {
		List<ActorType> list = new List<ActorType> ();
		// Walks from rank 0 up to currentRank inclusive and collects each type in rank order. Rank
		// 7 gives Golem then Serpent, and any rank below 5 gives an empty list.
		for (int i = 0; i <= currentRank; i++) {
			if (UnlockedTitanType (i) != ActorType.None) {
				list.Add (UnlockedTitanType (i));
			}
		}
		return list;
	}
}

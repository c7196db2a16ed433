// The game scene played as the player plays it: buttons by name, board cells and
// hand cards through the mouse at their screen positions, keys and frames.
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive the scene only through Play, Click, Key, Mouse and Engine frames, then read state
/// from the singletons below and visible text from Screen.
/// </summary>
public class GameTests : Harness
{
	/// <summary>
	/// Seeds Random with 7 before the scene loads, so the dealt board, resources and hand come out
	/// the same on every run, which lets the tests assert fixed opening counts.
	/// </summary>
	static void Play(GameMode mode = GameMode.Ranked, RaceType race = RaceType.Human, int rank = 1)
	{
		// At rank 1 nothing is written, so the saved rank stays as it was. A higher rank is saved
		// under the mode-and-race prefix before the scene loads and reads it.
		if (rank > 1)
			SaveManager.SetInt(RankManager.GetRankPrefix(mode, race) + "currentRank", rank);
		Game.gameMode = mode;
		Game.currentRace = race;
		Game.randomClicked = false;
		Random.InitState(7);
		Engine.LoadScene("game");
		// Sixty frames let the scene's start-up run before a test inspects it.
		Engine.Frames(60);
	}

	/// <summary>
	/// Each of these properties reads the singleton afresh, so after Play or LoadScene it refers to
	/// the instance in the newly loaded scene.
	/// </summary>
	static Game Game => Game.Instance;
	static Board Board => Board.Instance;
	static Player Player => Player.Instance;
	static CardManager Hand => CardManager.Instance;
	/// <summary>
	/// The as-cast gives null when no popup is open or the open one is not a PopupOneButton; the
	/// StarCantina test relies on that null once the popup has closed.
	/// </summary>
	static PopupOneButton Popup => PopupManager.Instance.mCurrentPopup as PopupOneButton;
	static RectCell Cell(int x, int y) => Board.GetCell(x, y);
	static RectCell Center => Board.GetCenterCell();
	/// <summary>
	/// First throws when no neighbour of the centre has the given type.
	/// </summary>
	static RectCell Adjacent(CardType type) => Board.GetAdjacent(Center).First(c => c.GetCardType() == type);
	static int Res(ResourceType type) => Player.NumResource(type);

	/// <summary>
	/// The test requires PlayerProgram.Click to return null, so a failed click fails the test at
	/// this point; thirty frames then let the click's effects play out.
	/// </summary>
	static void Click(string name)
	{
		Assert.Null(PlayerProgram.Click(name));
		Engine.Frames(30);
	}

	static void Key(KeyCode key)
	{
		Input.PressKey(key);
		Engine.Frames(30);
	}

	/// <summary>
	/// Joins the text of every TextMeshPro on an active object, one per line. The tests only use
	/// Contains on it, so text on inactive objects never matches.
	/// </summary>
	static string Screen => string.Join("\n", Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<TextMeshPro>()).Select(t => t.text));

	/// <summary>
	/// Closes the opening one-button popup with buttonOne, then waits 240 frames before the test
	/// goes on.
	/// </summary>
	static void DismissTip()
	{
		Click("buttonOne");
		Engine.Frames(240);
	}

	[Fact]
	public void NewGameSetsUpTheBoardResourcesHandAndRankGoal()
	{
		Play();
		Assert.Contains(Center.GetCardType(), RaceManager.GetAllHomeworldsForRace(RaceType.Human));
		var around = Board.GetAdjacent(Center).Select(c => c.GetCardType()).ToList();
		Assert.Equal(2, around.Count(t => t == CardType.OpenSpace));
		Assert.All(around.Where(t => t != CardType.OpenSpace), t => Assert.Contains(t, new[] { CardType.WaterWorld, CardType.RockWorld, CardType.JungleWorld, CardType.GasWorld }));
		Assert.Equal(new[] { 8, 8, 3, 5 }, new[] { Cell(0, 2).militaryBlock, Cell(8, 2).militaryBlock, Cell(2, 1).militaryBlock, Cell(2, 0).militaryBlock });
		Assert.Equal(0, Cell(3, 0).militaryBlock);
		Assert.Equal(3, Center.NumColonists());
		// The opening is five Hydrogen, two Oxygen and four hand cards; later tests trace their
		// numbers from these, for example 5 to 4 Hydrogen after one move.
		Assert.Equal((5, 2, 4), (Res(ResourceType.Hydrogen), Res(ResourceType.Oxygen), Hand.handCardObjects.Count));
		// At rank 1 the goal is 8 colonists in 12 rounds; the settle test later reads 1/8 on
		// screen.
		Assert.Contains("settle 8 colonists in 12 rounds", Popup.mainText.text);
		Assert.Contains("Round 1/12", Screen);
		Assert.NotNull(SpaceSceneManager.Instance.currentScene);
		Assert.Equal((33, 5), (Board.AllCells().Count, Board.AllCells().Count(c => c.GetCardType() != CardType.None)));
	}

	[Fact]
	public void RankTwoOffersAnOptionalGoal()
	{
		Play(rank: 2);
		Assert.Contains("optional goal", Popup.mainText.text);
		Assert.NotEqual(ConditionType.None, Game.GetCurrentConditionType());
	}

	[Fact]
	public void FromRankFourWithNoPromptDueTheGameWelcomesThePlayerToTheRank()
	{
		SaveManager.SetBool("NewRankReached", true);
		Play(rank: 4);
		Assert.Contains("Welcome to Rank 4!", Screen);
	}

	[Fact]
	public void ColonistMovesForHydrogenAndExploresALitSector()
	{
		Play();
		DismissTip();
		var world = Board.GetAdjacent(Center).First(c => c.GetCardType() != CardType.OpenSpace);
		var temple = Board.GetAdjacent(Center).First(c => c != world);
		temple.SetCardType(CardType.TempleOfLife);
		Mouse(Center);
		Assert.Equal(InputState.UnitSelected, Game.inputState);
		Mouse(world);
		// One move from the homeworld costs one Hydrogen, so the opening 5 becomes 4. Moving onto
		// the world leaves the game in Exploring.
		Assert.Equal((4, 1, InputState.Exploring), (Res(ResourceType.Hydrogen), world.NumColonists(), Game.inputState));
		// Clicking an empty cell that is not lit does not explore; the game keeps asking for a
		// sector.
		Mouse(Board.AllCells().First(c => c.GetCardType() == CardType.None && !Board.cellVisualCells.Contains(c)));
		Assert.Contains("Choose a sector to explore!", Screen);
		var sector = Board.cellVisualCells.First();
		Mouse(sector);
		Assert.NotEqual(CardType.None, sector.GetCardType());
		// Exploring ends in Playing, and the TempleOfLife neighbour set above is expected to hold
		// one colonist.
		Assert.Equal((InputState.Playing, 1), (Game.inputState, temple.NumColonists()));
	}

	[Fact]
	public void BlockedSectorsNeedMilitaryAndSectorsHoldThreeColonists()
	{
		Play();
		DismissTip();
		Cell(3, 1).SetCardType(CardType.GasWorld);
		Cell(4, 1).SetCardType(CardType.DeploymentCenter);
		// With one colonist on the DeploymentCenter, moving it to the homeworld, which already
		// holds three, is refused with the three-per-sector message.
		Cell(4, 1).SpawnColonists(1);
		Mouse(Cell(4, 1));
		Mouse(Center);
		Assert.Contains("Maximum 3 Colonists per Sector!", Screen);
		Mouse(Cell(3, 1));
		Assert.Equal(5, Res(ResourceType.Hydrogen));
		Assert.Contains(Cell(2, 1), Board.cellVisualCells);
		Mouse(Cell(2, 1));
		Assert.Contains("to explore this sector!", Screen);
		// The first test shows a military block of 3 on (2,1). Until that block is met, the click
		// leaves the cell empty and counts one military warning in the save.
		Assert.Equal((CardType.None, 1), (Cell(2, 1).GetCardType(), SaveManager.GetInt("militaryWarningCount")));
		// Three bonus military on the neighbouring (3,1) meets the block of 3 on (2,1), so the
		// same click now explores it.
		Cell(3, 1).bonusMilitary = 3;
		Mouse(Cell(2, 1));
		Assert.Contains(Cell(2, 1).GetCardType(), new[] { CardType.JungleWorld, CardType.GasWorld, CardType.RockWorld, CardType.WaterWorld, CardType.OpenSpace });
	}

	[Theory]
	[InlineData(5, 0)]
	[InlineData(8, 1)]
	public void DeepSpaceGivesADeepSpaceCardAndTheOuterSectorsACard(int block, int cards)
	{
		Play();
		DismissTip();
		Cell(2, 2).SetCardType(CardType.GasWorld);
		Cell(2, 2).SpawnColonists(1);
		Cell(2, 2).bonusMilitary = 8;
		Cell(1, 2).SetCardType(CardType.GasWorld);
		// Only the block on (0,2) varies between the cases: with 5 the hand keeps its size, and
		// with 8 it grows by one card. The bonus of 8 on (2,2) covers either block.
		Cell(0, 2).SetMilitaryBlock(block);
		int hand = Hand.hand.Count;
		Mouse(Cell(2, 2));
		Mouse(Cell(1, 2));
		Mouse(Cell(0, 2));
		Assert.InRange((int)Cell(0, 2).GetCardType(), 300, 307);
		Assert.Equal(hand + cards, Hand.hand.Count);
	}

	/// <summary>
	/// Takes the last hand card object as the one just drawn.
	/// </summary>
	static CardObject Draw(CardType type)
	{
		Hand.DrawCard(type);
		Engine.Frames(30);
		return Hand.handCardObjects.Last();
	}

	/// <summary>
	/// Evaluated on each use: it is the first neighbour of the centre that is not OpenSpace. After
	/// SetCardType gives that cell a non-OpenSpace type, the same cell is found again.
	/// </summary>
	static RectCell World => Board.GetAdjacent(Center).First(c => c.GetCardType() != CardType.OpenSpace);

	// Moves a colonist from the homeworld onto the sector and explores the first sector lit then.
	static void MoveFromHomeworld(RectCell to)
	{
		Mouse(Center);
		Mouse(to);
		if (Game.inputState == InputState.Exploring)
			Mouse(Board.cellVisualCells.First());
	}

	[Fact]
	public void ColonistUsesTheAbilityOrSettlesAndIsThenExhausted()
	{
		Play();
		DismissTip();
		var colony = World;
		colony.SetCardType(CardType.MiningColony);
		MoveFromHomeworld(colony);
		// The first click on the colony selects the colonist that arrived, and the second opens
		// the ability-or-settle popup.
		Mouse(colony);
		Mouse(colony);
		Assert.Equal("Use ability or settle", Popup.mainText.text);
		Click("buttonOne");
		Engine.Frames(150);
		// buttonOne uses the MiningColony ability, which yields 2 Metal after the 150-frame wait.
		Assert.Equal(2, Res(ResourceType.Metal));
		// The colonist that used its ability is exhausted, so clicking it selects nothing and the
		// state stays Playing.
		Mouse(colony);
		Assert.Equal(InputState.Playing, Game.inputState);
		MoveFromHomeworld(colony);
		Mouse(colony);
		Mouse(colony);
		Click("buttonTwo");
		// Two colonists reached the colony. The first, exhausted one stays, while the second
		// settles, giving numSettled 1 and one colonist, and the score reads 1 of the goal of 8.
		Assert.Equal((1, 1), (colony.numSettled, colony.NumColonists()));
		Assert.Contains("1/8", Screen);
	}

	[Fact]
	public void CardIsPlayedOnALitSectorPaidAndBuiltOrTakenBack()
	{
		Play();
		DismissTip();
		Mouse(Draw(CardType.Metropolis));
		Assert.Contains("Can't afford card!", Screen);
		var terraform = Draw(CardType.TerraformWorld);
		Mouse(Center);
		Mouse(terraform);
		// While a colonist is selected, a hand card cannot be cast.
		Assert.Contains("Finish your action!", Screen);
		// Clicking the centre again, with the argument 1, ends the selection, so the next click on
		// the card starts casting.
		Mouse(Center, 1);
		Mouse(terraform);
		Assert.Equal(InputState.CastingCard, Game.inputState);
		Assert.DoesNotContain(Center, Board.cellVisualCells);
		Mouse(Cell(0, 2), 1);
		// The hand started at 4 and two cards were drawn, so 6 means the cast card has returned to
		// the hand after the click on (0,2).
		Assert.Equal((InputState.Playing, 6), (Game.inputState, Hand.hand.Count));
		Mouse(terraform);
		var world = Board.cellVisualCells.First();
		Mouse(world);
		Assert.Equal("Choose a world type.", Popup.mainText.text);
		Click("buttonTwo");
		// buttonTwo chooses WaterWorld; the hand drops from 6 to 5 because the card is now spent.
		Assert.Equal((CardType.WaterWorld, 5), (world.GetCardType(), Hand.hand.Count));
	}

	[Fact]
	public void BuildingOnAWorldWithFormicaryBringsAColonistHomeAndTempleOfDiscoveryHidesOpenSpace()
	{
		Play();
		DismissTip();
		Center.SetCardType(CardType.Formicary);
		// Removing one of the three starting colonists leaves two on the homeworld, so the 3
		// asserted below shows that the Formicary brought one home.
		Center.DestroyActor(Center.actors[0]);
		// The one Metal gained here pays for BubblePods, leaving 0.
		Player.GainResource(ResourceType.Metal, 1, true);
		Mouse(Draw(CardType.BubblePods));
		Mouse(World);
		Assert.Equal((3, 0), (Center.NumColonists(), Res(ResourceType.Metal)));
		Cell(4, 3).SetCardType(CardType.JungleWorld);
		Mouse(Draw(CardType.TempleOfDiscovery));
		Mouse(Cell(4, 3));
		Assert.Equal(0, Board.AllCells().Count(c => c.GetCardType() == CardType.OpenSpace));
	}

	[Fact]
	public void RightClickDiscardsAHandCardForItsResourceWithinTheGuards()
	{
		Play();
		DismissTip();
		// Skips cards whose discard gives a colonist or a card, so the resource count read below
		// is the one that changes.
		var card = Hand.handCardObjects.First(c => c.discardResourceType != ResourceType.Colonist && c.discardResourceType != ResourceType.Card);
		var type = card.discardResourceType;
		int before = Res(type);
		Mouse(card, 1, 150);
		// Discarding adds one of that resource and takes the hand from 4 to 3.
		Assert.Equal((before + 1, 3), (Res(type), Hand.hand.Count));
		card = Hand.handCardObjects.First();
		// Forcing a colonist discard while the homeworld already holds three is refused, and the
		// hand stays at 3.
		card.discardResourceType = ResourceType.Colonist;
		Mouse(card, 1);
		Assert.Contains("Can't have more than 3 colonists in a sector.", Screen);
		Assert.Equal(3, Hand.hand.Count);
	}

	[Fact]
	public void TabletModeDiscardsOnALongPressAndShowsTheUndoButton()
	{
		SaveManager.SetBool("tabletModeEnabled", true);
		Play();
		DismissTip();
		Assert.True(Game.undoButton.gameObject.activeSelf);
		// Takes the first camera with depth above zero and projects the first hand card to the
		// screen, because the press below is made by raw mouse input.
		var at = Camera.allCameras.First(c => c.depth > 0).WorldToScreenPoint(Hand.handCardObjects[0].transform.position);
		Input.SetMousePosition(at.x, at.y);
		Engine.Frames(5);
		Input.SetKey(KeyCode.Mouse0, true);
		// Holding the left button for 90 frames counts as a long press; the hand drops from 4 to 3
		// only after the button is released.
		Engine.Frames(90);
		Input.SetKey(KeyCode.Mouse0, false);
		Engine.Frames(10);
		Assert.Equal(3, Hand.hand.Count);
	}

	[Fact]
	public void EndTurnPaysOxygenSuffocatesProducesAndTheFinalRoundLoses()
	{
		Play();
		DismissTip();
		Click("EndTurnButton");
		// Ending the turn with ready colonists asks for confirmation; buttonTwo backs out, and the
		// second end of turn confirms with buttonOne.
		Assert.Contains("You have 3 ready colonists", Popup.mainText.text);
		Click("buttonTwo");
		Click("EndTurnButton");
		Click("buttonOne");
		// Oxygen goes from the opening 2 to -1, which puts the game into Suffocating.
		Assert.Equal((InputState.Suffocating, -1), (Game.inputState, Res(ResourceType.Oxygen)));
		// Clicking the world, where this test has moved no colonist, does not resolve the
		// suffocation; the prompt stays.
		Mouse(World);
		Assert.Contains("Choose a colonist to suffocate.", Screen);
		Mouse(Center);
		Engine.Frames(600);
		Assert.Equal((InputState.Playing, 0, 2), (Game.inputState, Res(ResourceType.Oxygen), Game.currentRound));
		Assert.Contains("Round 2/12", Screen);
		// Jumping to finalRound makes this end of turn the last one, which ends in a loss: one
		// ranked game and no wins.
		Game.currentRound = Game.finalRound;
		Click("EndTurnButton");
		Click("buttonOne");
		Assert.Contains("Game over.", Popup.mainText.text);
		Assert.Equal((1, 0), (RankManager.GetNumGames(GameMode.Ranked), RankManager.GetNumWins(GameMode.Ranked)));
	}

	[Fact]
	public void GoalProgressCompletesItAndTwoGoalsAreOfferedNextTurn()
	{
		Play(rank: 2);
		DismissTip();
		Game.currentGoal.conditionType = ConditionType.Gain4Metal;
		Game.currentGoal.rewardType = RewardType.Resources;
		// Only the middle slot of Cost is set; Oxygen going from 2 to 7 below shows that those 5
		// are paid as Oxygen.
		Game.currentGoal.rewardResources = new Cost(0, 5, 0);
		Game.UpdateGoalDisplay();
		Assert.Contains("(0/4)", Screen);
		Player.GainResource(ResourceType.Metal, 4, true);
		Engine.Frames(150);
		Assert.Contains("Goal Achieved!", Screen);
		Assert.Contains("New Goal Next Turn", Screen);
		Assert.Equal(7, Res(ResourceType.Oxygen));
		Click("EndTurnButton");
		Click("buttonOne");
		Engine.Frames(300);
		// The cast throws if the popup after this end of turn is not a PopupGoals.
		var offer = (PopupGoals)Popup;
		Assert.NotEqual(offer.goalTextOne.text, offer.goalTextTwo.text);
		Mouse(offer.buttonTwo);
		// Choosing the second offer makes that exact goal object current and marks a goal as
		// active in the save.
		Assert.Same(PopupGoals.staticGoalTwo, Game.currentGoal);
		Assert.True(SaveManager.GetBool("currentGoalActive"));
	}

	[Fact]
	public void SettlingStarCantinaOpensAnEventWhoseUnaffordableOptionReopensIt()
	{
		Play();
		DismissTip();
		var cantina = World;
		cantina.SetCardType(CardType.StarCantina);
		MoveFromHomeworld(cantina);
		Mouse(cantina);
		Mouse(cantina);
		string text = Popup.mainText.text;
		Click("buttonThree");
		Assert.Contains("Can't afford that option", Screen);
		// The unaffordable option leaves the same event text open.
		Assert.Equal(text, Popup.mainText.text);
		Click("buttonOne");
		// buttonOne closes the event, and the hand is one card above the opening 4.
		Assert.Equal(5, Hand.hand.Count);
		Assert.Null(Popup);
	}

	[Theory]
	[InlineData(CardType.YangTi)]
	[InlineData(CardType.HabitatFactory)]
	[InlineData(CardType.StimTrialDepot)]
	[InlineData(CardType.ArazoaArchives)]
	[InlineData(CardType.Origin)]
	public void SpecialCardsHaveASectorChosen(CardType type)
	{
		Play();
		DismissTip();
		Player.GainResource(ResourceType.Metal, 2, true);
		Cell(2, 2).SetCardType(CardType.BubblePods);
		Cell(4, 4).SetCardType(CardType.DeploymentCenter);
		// Marks the homeworld's first colonist as not ready; the ready-unit count is part of what
		// Sector compares below.
		Center.actors[0].SetReady(false);
		var card = World;
		card.SetCardType(type);
		MoveFromHomeworld(card);
		Mouse(card);
		Mouse(card);
		// Some of these cards ask first whether to use the ability or settle; buttonTwo settles,
		// which then leads on to choosing a sector.
		if (Popup != null)
			Click("buttonTwo");
		Assert.Equal(InputState.ChooseCellForCard, Game.inputState);
		// Clicking (4,4), the DeploymentCenter, moves on to the card's own " - Choose a" step.
		Mouse(Cell(4, 4));
		Assert.Contains(" - Choose a", Screen);
		var chosen = Board.cellVisualCells.First();
		// Encodes type, houses and ready units together, so the assertion passes if the card
		// changed any of them on the chosen sector.
		string Sector() => $"{chosen.GetCardType()} {chosen.GetNumHouses()} {chosen.NumReadyUnits()}";
		string before = Sector();
		Mouse(chosen);
		Assert.Equal(InputState.Playing, Game.inputState);
		Assert.NotEqual(before, Sector());
	}

	[Fact]
	public void SettlingTheGoalWinsRanksUpAndShowsTheExperienceScreen()
	{
		Play();
		DismissTip();
		// With a goal of 1, the single settle below wins the game.
		Game.playerScoreGoal = 1;
		var colony = World;
		colony.SetCardType(CardType.MiningColony);
		MoveFromHomeworld(colony);
		Mouse(colony);
		Mouse(colony);
		Click("buttonTwo");
		Assert.Contains("Your name echoes through history", Popup.mainText.text);
		Assert.Equal((2, 1), (RankManager.GetRank(GameMode.Ranked), RankManager.GetNumWins(GameMode.Ranked)));
		Click("buttonOne");
		Engine.Frames(600);
		Assert.Contains("Win Bonus: +20", Screen);
		Assert.Contains("Level 2", Screen);
		Click("PlayAgainButton");
		// After ranking up from 1 to 2, the new game shows 11 rounds instead of the 12 at rank 1.
		Assert.Contains("Round 1/11", Screen);
	}

	[Fact]
	public void PracticeModeLeavesTheRankAndOffersAnotherGame()
	{
		SaveManager.SetBool("practiceModeEnabled", true);
		UnlockManager.Unlock(UnlockType.Race1);
		UnlockManager.Unlock(UnlockType.Race2);
		Play(rank: 3);
		// Set after Play, so only the next game, started by Play again, sees it; with the two
		// extra races unlocked, that game's race is not Human.
		Game.randomClicked = true;
		DismissTip();
		Game.GameOver(true);
		Engine.Frames(5);
		Assert.Equal("Practice Mode Victory! (Rank not adjusted)", Popup.mainText.text);
		Click("buttonOne");
		Assert.Contains("Play again?", Popup.mainText.text);
		// Practice mode leaves the saved rank at 3 and records no win.
		Assert.Equal((3, 0), (RankManager.GetRank(GameMode.Ranked), RankManager.GetNumWins(GameMode.Ranked)));
		Click("buttonOne");
		Assert.Equal((true, 1), (Game.currentRace != RaceType.Human, RankManager.Instance.currentRank));
	}

	[Fact]
	public void TheQuickSaveOfEachTurnIsResumedWhenTheSceneLoadsAgain()
	{
		Play();
		DismissTip();
		// Taking OpenSpace out of the explore deck keeps it out of the explore that
		// MoveFromHomeworld may make.
		Hand.exploreDeck.Remove(CardType.OpenSpace);
		MoveFromHomeworld(World);
		Mouse(Hand.handCardObjects[0], 1);
		// Putting a known scavenge first makes the current scavenge part of the compared state.
		Card.scavengesList.Insert(0, new Cost(3, 1, 0));
		Click("EndTurnButton");
		Click("buttonOne");
		Mouse(Center);
		Engine.Frames(600);
		// Gathers resources, round, each cell's type, colonists and block, every card in hand,
		// deck and discard, the explore deck and the scavenge into one string, so that one Equal
		// compares them all.
		string State() => $"{Res(ResourceType.Hydrogen)} {Res(ResourceType.Oxygen)} {Res(ResourceType.Metal)} {Game.currentRound} "
			+ string.Join(",", Board.AllCells().Select(c => $"{c.GetCardType()}{c.NumColonists()}{c.militaryBlock}"))
			+ string.Join(",", Hand.hand.Concat(Hand.playerDeck).Concat(Hand.discard)) + " " + string.Join(",", Hand.exploreDeck)
			+ " " + Card.GetCurrentScavenge().ResourceString();
		// Reloads the scene and expects the saved state to come back exactly.
		void AssertResumed()
		{
			string saved = State();
			// The first reload has no explicit Save before it, so it checks the save made at the
			// turn change above.
			Engine.LoadScene("game");
			Engine.Frames(200);
			Assert.Equal(saved, State());
		}
		AssertResumed();
		// Discarding the whole hand changes the state mid-turn, so the explicit Save is what the
		// second reload must restore.
		Hand.DiscardTo(0);
		QuickSaveManager.Instance.Save();
		AssertResumed();
	}

	[Fact]
	public void EscapeOffersSaveCancelOrAbandonAndTogglesTheTutorialQuitPopup()
	{
		Play();
		DismissTip();
		Key(KeyCode.Escape);
		Assert.Contains("(Quitting a game in progress counts as a loss.)", Popup.mainText.text);
		// The help button does nothing while the quit popup is open, so no rules page opens.
		Mouse(Game.helpButton);
		Assert.Null(Game.currentRulesPage);
		Mouse(((PopupTwoButtons)Popup).buttonTwoText);
		Assert.Null(Popup);
		Key(KeyCode.Escape);
		Click("buttonOne");
		// Abandoning counts one ranked game and removes the quick save.
		Assert.Equal(1, RankManager.GetNumGames(GameMode.Ranked));
		Assert.False(QuickSaveManager.SaveExists());
		Play(GameMode.Tutorial);
		// In the tutorial, Escape shows tutorialQuitPopup instead of the abandon popup.
		Key(KeyCode.Escape);
		Assert.True(Game.tutorialQuitPopup.activeSelf);
		Click("TutorialResumeButton");
		Assert.False(Game.tutorialQuitPopup.activeSelf);
	}

	[Fact]
	public void AbandoningFromRoundTwoEndsTheGameAndGivesXPOnlyThreeTimesADay()
	{
		SaveManager.SetInt("numAbandonXPGames", 0);
		Play();
		DismissTip();
		Game.currentRound = 2;
		Key(KeyCode.Escape);
		Click("buttonOne");
		Assert.Contains("Game over.", Popup.mainText.text);
		Click("buttonOne");
		Engine.Frames(600);
		Assert.Contains("You can only gain XP from abandoning 3 games per day.", Screen);
	}

	[Fact]
	public void RulesPagesCycleAndCloseAndTheHelpPulseStopsForGood()
	{
		Play();
		DismissTip();
		Click("RulesButton");
		Assert.Contains("Rules page 1/3", Screen);
		// Three presses of Next from page 1 of 3 go 2, 3 and back to 1.
		for (int page = 2; page <= 4; page++)
			Click("NextRulesButton");
		Assert.Contains("Rules page 1/3", Screen);
		Click("CloseRulesButton");
		Assert.DoesNotContain("Rules page", Screen);
		Play();
		// The next game starts with the help pulse off, so having opened the rules is remembered
		// across scenes.
		Assert.False(Game.helpPingPongMover.enabled);
	}

	[Fact]
	public void HoveredCardsShowLargeAndThePanelStaysAsToggled()
	{
		Play();
		DismissTip();
		// Reads the card type of the CardObject in hoverCardContainer, the large card shown on
		// hover.
		CardType Shown() => Game.hoverCardContainer.GetComponentInChildren<CardObject>().card.type;
		Mouse(Hand.handCardObjects[1], -1);
		Assert.Equal(Hand.hand[1], Shown());
		Mouse(World, -1);
		Assert.Equal(World.GetCardType(), Shown());
		Click("HoverCardToggle");
		Assert.Contains("Open", Screen);
		// After the toggle, a new game keeps the hover panel hidden, so the toggle state carries
		// over to the next game.
		Play();
		Assert.False(Game.hoverCardParent.gameObject.activeSelf);
	}

	[Fact]
	public void TutorialHoldsThePlayerToEachStepAndEndsInARankedGame()
	{
		Play(GameMode.Tutorial);
		string seen = "";
		// Each token is one action: C clicks buttonOne, E ends the turn, U clicks undo and W waits
		// 120 frames. P clicks the first hand card and Q clicks it with the argument 1, R plus two
		// digits does the same on that cell, and two digits alone click the cell, so 42 is Cell(4,
		// 2).
		foreach (string step in ("C C C C C 42 41 32 W 52 22 W U W C 32 22 12 W C 22 22 W C 42 32 31 32 32 W 42 32 33 32 32 W C C C C E W W W W W W "
			+ "C C C C C Q 32 31 30 32 31 21 W C C C 31 31 31 31 W 22 22 W P 22 W C E W 31 W W W W W 31 W W W W W Q W R42 W C C C W").Split(' '))
		{
			switch (step[0])
			{
				case 'C': Click("buttonOne"); break;
				case 'E': Click("EndTurnButton"); break;
				case 'U': Click("undoButton"); break;
				case 'W': Engine.Frames(120); break;
				case 'P': Mouse(Hand.handCardObjects[0]); break;
				case 'Q': Mouse(Hand.handCardObjects[0], 1); break;
				// Subtracting '0' turns each digit character into its number, for example '4' into
				// 4.
				case 'R': Mouse(Cell(step[1] - '0', step[2] - '0'), 1); break;
				default: Mouse(Cell(step[0] - '0', step[1] - '0')); break;
			}
			// Collects the screen after every step, so that hints shown only briefly can still be
			// asserted at the end.
			seen += Screen;
		}
		Assert.Contains("Please move the colonist to Novalis!", seen);
		Assert.Contains("Please explore the indicated sector!", seen);
		Assert.Contains("Don't discard your cards yet!", seen);
		// Finishing the tutorial leaves the game in Ranked mode with three colonists on the
		// homeworld.
		Assert.Equal(GameMode.Ranked, Game.gameMode);
		Assert.Equal(3, Center.NumColonists());
	}

	[Theory]
	[InlineData(10, "set your rank to 3", 3)]
	[InlineData(40, "maximum placment match rank", 39)]
	public void PlacementMatchEndsWithTheOfferOfItsRank(int settled, string offer, int rank)
	{
		Play(GameMode.PlacementMatch);
		Assert.Contains("Settle as many colonists", Popup.mainText.text);
		Click("buttonOne");
		Assert.Contains("Round 1/6", Screen);
		Assert.Contains("0/26", Screen);
		var colony = World;
		colony.SetCardType(CardType.MiningColony);
		// Starting both counts at settled minus one makes the one settle below reach the case's
		// total: 10 gives the rank 3 offer, and 40 hits the cap and offers 39.
		colony.numSettled = colony.bonusHabitats = settled - 1;
		MoveFromHomeworld(colony);
		Mouse(colony);
		Mouse(colony);
		Click("buttonTwo");
		// If the settle has not ended the game, jumping to the final round and ending the turn
		// does.
		if (!Game.IsGameOver())
		{
			Game.currentRound = Game.finalRound;
			Click("EndTurnButton");
			Click("buttonOne");
		}
		Assert.Contains(offer, Popup.mainText.text);
		Click("buttonOne");
		Assert.Equal(rank, RankManager.GetRank(GameMode.PlacementMatch));
	}

	[Theory]
	[InlineData(GameMode.Ranked, false, 1)]
	[InlineData(GameMode.Ranked, true, 0)]
	[InlineData(GameMode.Tutorial, false, 0)]
	public void QuittingMidGameCountsAsALossOutsidePracticeAndTheTutorial(GameMode mode, bool practice, int losses)
	{
		SaveManager.SetBool("practiceModeEnabled", practice);
		Play(mode);
		Application.Quit();
		// One frame lets the game handle the quit before the count is read.
		Engine.Frame();
		Assert.Equal(losses, RankManager.GetNumGames(GameMode.Ranked));
	}

	[Fact]
	public void QuittingAfterLeavingTheGameRecordsNothing()
	{
		Play();
		// The quit comes after the game scene has been left for loader, so no loss is recorded.
		Engine.LoadScene("loader");
		Engine.Frames(60);
		Application.Quit();
		Engine.Frame();
		Assert.Equal(0, RankManager.GetNumGames(GameMode.Ranked));
	}

	[Fact]
	public void ABrokenSaveFileIsRestoredFromItsBackupAndTwoBrokenFilesQuit()
	{
		SaveManager.saveDelay = 0;
		SaveManager.SetInt("wins", 4);
		string main = Path.Combine(dataPath, "SavesDir", "axesInts.sav"), backup = Path.Combine(dataPath, "SavesDir", "backup_axesInts.sav");
		Assert.Equal(2, Directory.GetFiles(Path.Combine(dataPath, "SavesDir", "daily")).Length);
		void Break(params string[] files)
		{
			foreach (string file in files)
				File.WriteAllBytes(file, new byte[] { 9, 1 });
			SaveManager.saveDelay = SaveManager.loadDelay = 0;
			// Resets the delays and the restore flag, so that the next read loads from disk again
			// and may try the backup once more.
			SaveManager.triedRestoringFromFileTwo = false;
		}
		Break(main);
		// Reading hits the broken main file: the 4 comes back from the backup, a popup says so,
		// and the main file is rewritten with the backup's bytes.
		Assert.Equal(4, SaveManager.GetInt("wins"));
		Assert.Equal("Normal file could not be read, restored from backup.", Popup.mainText.text);
		Assert.Equal(File.ReadAllBytes(backup), File.ReadAllBytes(main));
		Click("buttonOne");
		Break(main, backup);
		// The result is not used; the call is made for the load it triggers with both files
		// broken.
		SaveManager.GetInt("wins");
		Assert.StartsWith("Normal file and backup save files could not be read", Popup.mainText.text);
		Click("buttonOne");
		// Acknowledging the popup about both files makes the engine quit.
		Assert.True(Engine.Quitting);
	}
}

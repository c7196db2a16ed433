/*
 * The game scene and the prefabs it creates by name. Two cameras: the board (main) camera shows
 * the board's world (layers 0, 1, 9, 10; Board maps the mouse to a cell through it), and the tk2d
 * UI camera shows the UI's world, 2560x1440 units with its origin at the screen's bottom left
 * (layer 5: HUD, hand, popups). The board fills the middle of the screen (cells 75x112 pixels),
 * the hand lies below it, the HUD at the sides.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Register gives Engine the builder of the game scene and one builder for each prefab name. Each
/// builder makes its objects from code and returns the root. Several builders call View.Fill, which
/// stacks the parts it makes at y -50, -100 and so on, and then move the parts that need a set
/// place.
/// </summary>
public static class GameViews
{
	/// <summary>
	/// The board camera's culling mask is 1 + 2 + 512 + 1024 = 1539. The UI camera's mask is 1
	/// &lt;&lt; 5 = 32, so no layer is drawn by both cameras.
	/// </summary>
	const int BOARD_LAYERS = 1 << 0 | 1 << 1 | 1 << 9 | 1 << 10;

	public static void Register()
	{
		Engine.RegisterScene("game", Scene);
		Engine.RegisterPrefab("RectCell", () =>
		{
			// Fill makes a child for each empty field. Empty then destroys the cardObject and
			// enemy children and nulls those fields, so a new cell holds neither.
			var cell = Empty(View.Fill(View.Make<RectCell>("RectCell")), "cardObject", "enemy");
			// These positions replace the ones Fill stacked the parts at.
			cell.militaryText.transform.localPosition = Vector3.zero;
			cell.stackText.transform.localPosition = new Vector3(60f, 100f, 0f);
			cell.actorContainer.localPosition = new Vector3(0f, -70f, 0f);
			return cell.gameObject;
		});
		Engine.RegisterPrefab("Actor", () =>
		{
			var actor = View.Fill(View.Make<SpriteRendererGo>("Actor"));
			// Fill made the renderer as a child at y -50; this puts it on the root's origin.
			actor.spriteRenderer.transform.localPosition = Vector3.zero;
			View.Text("ColonistIcon", actor.spriteRenderer.transform, 0f, 0f, Card.AddIcons("{P}"));
			return actor.gameObject;
		});
		Engine.RegisterPrefab("SelectedCell", () =>
		{
			var selected = View.Obj("SelectedCell");
			View.Make<tk2dSlicedSprite>("Frame", selected.transform);
			View.Text("Selectable", selected.transform, 0f, 0f, "[ ]");
			return selected;
		});
		Engine.RegisterPrefab("ReminderText", () =>
		{
			// Built from components rather than Fill: x 1280 is the middle of the 2560-wide UI
			// world. The fader, the mover and Temporary all use 2.5 seconds, so the object is
			// destroyed after 2.5 seconds of being enabled, the same span set for the fade and the
			// move.
			var reminder = Ui(View.Make<ReminderText>("ReminderText", null, 1280f, 900f));
			reminder.text = reminder.gameObject.AddComponent<TextMeshPro>();
			reminder.fader = reminder.gameObject.AddComponent<PingPongTextFader>();
			reminder.fader.textMesh = reminder.text;
			reminder.fader.duration = 2.5f;
			reminder.mover = reminder.gameObject.AddComponent<PingPongMover>();
			reminder.mover.offset = new Vector3(0f, 60f, 0f);
			reminder.mover.duration = 2.5f;
			reminder.gameObject.AddComponent<Temporary>().mLifespan = 2.5f;
			return reminder.gameObject;
		});
		Engine.RegisterPrefab("RoundText", () =>
		{
			// y -100 lies below the UI world's bottom edge at y 0.
			var round = Ui(View.Make<RoundText>("RoundText", null, 1885f, -100f));
			round.roundText = round.gameObject.AddComponent<TextMeshPro>();
			return round.gameObject;
		});
		Engine.RegisterPrefab("TutorialArrow", () =>
		{
			var arrow = Ui(View.Make<TutorialArrow>("TutorialArrow"));
			// The renderer is made after Ui, so this child takes layer 5 from its parent.
			arrow.arrowRenderer = View.Make<SpriteRenderer>("arrowRenderer", arrow.transform);
			arrow.arrowRenderer.gameObject.AddComponent<TextMeshPro>().text = "^";
			arrow.mover = arrow.arrowRenderer.gameObject.AddComponent<PingPongMover>(); // the arrow pulses towards its target
			arrow.mover.offset = new Vector3(0f, 30f, 0f);
			arrow.mover.duration = 0.5f;
			return arrow.gameObject;
		});
		Engine.RegisterPrefab("FireworkSpark", () => View.Fill(Ui(View.Make<FireworkSpark>("FireworkSpark"))).gameObject);
		Engine.RegisterPrefab("GainedResourceObject", () =>
		{
			var gained = Ui(View.Make<SpriteRenderer>("GainedResourceObject"));
			// Temporary keeps its default lifespan of 1 second.
			gained.gameObject.AddComponent<Temporary>();
			return gained.gameObject;
		});
		// Temporary alone: the explosion lasts its default 1 second.
		Engine.RegisterPrefab("OrangeExplosion", () => Ui(View.Make<Temporary>("OrangeExplosion")).gameObject);
		for (int page = 1; page <= 3; page++)
		{
			// A for loop shares one page variable across all passes, and it ends at 4. Without
			// this copy, each builder would build RulesPage4.
			int number = page;
			Engine.RegisterPrefab("RulesPage" + number, () =>
			{
				// (1280, 720) is the middle of the UI world.
				var rules = Ui(View.Make<RulesPage>("RulesPage" + number, null, 1280f, 720f));
				rules.transform.localPosition += new Vector3(0f, 0f, -4f); // over the hand
				View.Text("RulesText", rules.transform, 0f, 200f, $"Rules page {number}/3");
				// The buttons call RulesPage's NextRulePage and CloseRules by name on the page's
				// object.
				View.Button("NextRulesButton", rules.transform, 200f, -500f, rules, "NextRulePage", "Next");
				View.Button("CloseRulesButton", rules.transform, -200f, -500f, rules, "CloseRules", "Close");
				return rules.gameObject;
			});
		}
		// A foreach gives each pass its own number, so these builders need no copy. Each one
		// builds SpaceScene followed by its number.
		foreach (int number in new[] { 1, 3, 4, 5, 6, 7, 8, 9, 10 })
		{
			Engine.RegisterPrefab("SpaceScene" + number, () =>
			{
				var scene = View.Obj("SpaceScene" + number);
				for (int i = 0; i < 3; i++)
				{
					// For i = 0, 1, 2 the stars land at (-600, 0), (0, 300) and (600, 0).
					var star = View.Make<StarFlickering>("Star", scene.transform, -600f + 600f * i, 300f * (i % 2));
					// StarFlickering gets its SpriteRenderer in Start, which runs after this line,
					// so adding the renderer afterwards is still in time.
					star.gameObject.AddComponent<SpriteRenderer>();
					star.scrollSpeed = new Vector2(2f, 0f);
				}
				return scene;
			});
		}
	}

	/// <summary>
	/// Builds the game scene. Most objects hang under the UI root and take its layer 5, since Obj
	/// copies a parent's layer. Board, TutorialManager, SpaceSceneManager and the main camera have
	/// no parent and stay on layer 0.
	/// </summary>
	static void Scene()
	{
		// Set before any child is made, because Obj copies a parent's layer only when the child is
		// created.
		var ui = Ui(View.Obj("UI"));
		// An orthographic size of 720 is half the view's height. At (1280, 720) the camera sees y
		// 0 to 1440 and, on a 16:9 screen, x 0 to 2560. Depth 1 draws it after the board camera's
		// depth 0.
		var uiCamera = View.Camera("UICamera", ui.transform, 1280f, 720f, 720f, 1 << View.UI_LAYER, 1f);
		var mainCamera = View.Camera("MainCamera", null, 0.5f, 110.5f, 810f, BOARD_LAYERS, 0f);
		// The tag lets Camera.main find this camera.
		mainCamera.tag = "MainCamera";
		View.Make<tk2dUIManager>("tk2dUIManager", ui.transform).UICamera = uiCamera;

		var popups = View.Make<PopupManager>("PopupManager", ui.transform, 1280f, 720f);
		// Lower z is nearer the cameras, which sit at z -10 looking along +z; the popups' root is
		// at z -5.
		popups.transform.localPosition += new Vector3(0f, 0f, -5f);
		popups.popupBlocker = View.Make<BoxCollider>("PopupBlocker", popups.transform);
		popups.popupBlocker.transform.localPosition = new Vector3(0f, 0f, 0.5f); // behind the popups, over the HUD, the hand, the rules and XP screens
		// 2560x1440 around the manager's centre covers the whole UI world.
		popups.popupBlocker.size = new Vector3(2560f, 1440f, 1f);
		popups.fadeSprite = View.Make<SpriteRenderer>("FadeSprite", popups.transform);
		popups.fadeSprite.gameObject.SetActive(false);

		// before Game: on quit its handler asks Game whether the game is over or the tutorial
		var rank = View.Fill(View.Make<RankManager>("RankManager", ui.transform, 2160f, 1340f));
		// These positions are relative to the manager at (2160, 1340), near the top right.
		rank.rankTextMesh.transform.localPosition = new Vector3(0f, 0f, 0f);
		rank.numWinsText.transform.localPosition = new Vector3(150f, 0f, 0f);

		var board = View.Make<Board>("Board");
		// Board is not under the UI, so it stays on layer 0, which the board camera draws.
		board.boardCamera = mainCamera;

		var cards = View.Make<CardManager>("CardManager", ui.transform);
		// Hand sits at (1280, 130), the bottom middle of the UI world.
		cards.handContainer = View.Obj("HandContainer", View.Obj("Hand", ui.transform, 1280f, 130f).transform).transform;
		cards.tk2dCamera = uiCamera;
		cards.handCardObjects = new List<CardObject>();

		var player = View.Make<Player>("Player", ui.transform);
		player.resourceTypeValues = new List<int>();
		player.resourceTypeDisplays = new List<TextMeshPro>();
		// The displays are added in list order: hydrogen, oxygen, metal, near the top left at y
		// 1380.
		foreach (var (name, x) in new[] { ("HydrogenText", 80f), ("OxygenText", 200f), ("MetalText", 320f) })
			player.resourceTypeDisplays.Add(View.Text(name, ui.transform, x, 1380f));

		var quickSave = View.Fill(View.Make<QuickSaveManager>("QuickSaveManager", ui.transform, 1280f, 1000f));
		// Fill made loadingScreen as a plain child object; the text goes into it, and it starts
		// hidden.
		View.Text("LoadingText", quickSave.loadingScreen.transform, 0f, 0f, "Loading...");
		quickSave.loadingScreen.SetActive(false);
		View.Make<TutorialManager>("TutorialManager");

		// Game's object is the HUD root, so HUD positions are relative to (2360, 560). ScoreText
		// at (-2240, 720), for example, lands at (120, 1280).
		var game = View.Make<Game>("Game", ui.transform, 2360f, 560f);
		var hud = game.transform;
		game.tk2dCamera = uiCamera;
		game.mainCamera = mainCamera;
		game.playerScoreText = View.Text("ScoreText", hud, -2240f, 720f);
		game.habitatsText = View.Text("HabitatsText", hud, -2240f, 660f);
		game.oxygenDepletionText = View.Text("ExposedColonistsText", hud, -2240f, 600f);
		game.readyColonistsText = View.Text("ReadyColonistsText", hud, -2240f, 540f);
		game.productionTotalsTextMesh = View.Text("ProductionText", hud, -2240f, 480f);
		game.militaryTotalText = View.Text("MilitaryText", hud, 40f, 820f);
		game.militaryTotalSprite = View.Make<SpriteRenderer>("MilitarySprite", hud, -40f, 820f);
		game.roundText = View.Text("RoundCounterText", hud, 0f, 740f);
		game.raceText = View.Text("RaceText", hud, 0f, 680f);
		// This makes the race text a hover target. TooltipShower looks up the tk2dUIItem in
		// OnEnable, which runs as it is added, so the item has to be added first.
		game.raceText.gameObject.AddComponent<BoxCollider>().size = new Vector3(200f, 40f, 1f);
		game.raceText.gameObject.AddComponent<tk2dUIItem>();
		game.raceTooltip = game.raceText.gameObject.AddComponent<TooltipShower>();
		game.handIsFullText = View.Text("HandIsFullText", hud, -1080f, -300f, "Hand is full!");
		game.handIsFullText.gameObject.SetActive(false);
		game.tipText = View.Text("TipText", hud, -1080f, -260f);

		var goal = View.Obj("GoalPanel", hud, -2240f, 280f).transform;
		game.goalTitleText = View.Text("GoalTitleText", goal, 0f, 0f, "Goal:");
		game.currentGoalText = View.Text("GoalText", goal, 0f, -50f);
		game.rewardTitleText = View.Text("RewardTitleText", goal, 0f, -100f);
		game.rewardContainer = View.Obj("RewardContainer", goal, 0f, -260f).transform;

		var endTurn = View.Button("EndTurnButton", hud, 0f, -320f, game, "EndTurnButtonClicked", "End Turn");
		game.endTurnButtonUp = View.Make<tk2dSlicedSprite>("EndTurnButtonUp", endTurn.transform);
		game.helpButton = View.Button("RulesButton", hud, 0f, -420f, game, "ShowRulesPage", "?");
		// The mover goes on the help button's label, found as the first TextMeshPro under it.
		game.helpPingPongMover = game.helpButton.GetComponentInChildren<TextMeshPro>().gameObject.AddComponent<PingPongMover>();
		game.helpPingPongMover.offset = new Vector3(0f, 10f, 0f);
		View.Button("QuestsButton", hud, 0f, -480f, game, "ShowQuestPopup", "Quests");
		// Undo calls Board's BackButtonClicked, not a Game handler.
		game.undoButton = View.Button("UndoButton", hud, 0f, -220f, board, "BackButtonClicked", "Undo");
		game.undoDisplayGo = View.Text("UndoHint", hud, 0f, -160f, "Right click: undo").gameObject;

		game.hoverCardParent = View.Obj("HoverCardPanel", hud, -2040f, 0f).transform;
		game.hoverCardContainer = View.Obj("HoverCardContainer", game.hoverCardParent).transform;
		game.additionalCardInfoTextMesh = View.Text("AdditionalCardInfoText", game.hoverCardParent, 0f, -280f);
		var hoverToggle = View.Button("HoverCardToggle", hud, -2240f, -440f, game, "ToggleHoverCard", "Close");
		game.hoverOpenCloseText.Add(hoverToggle.GetComponentInChildren<TextMeshPro>());

		// (-1080, 160) from the HUD root is (1280, 720), the middle of the UI world.
		game.tutorialQuitPopup = View.Obj("TutorialQuitPopup", hud, -1080f, 160f);
		game.tutorialQuitPopup.transform.localPosition += new Vector3(0f, 0f, -6f); // over a tutorial step and the popups' blocker
		View.Text("TutorialQuitText", game.tutorialQuitPopup.transform, 0f, 60f, "Quit the tutorial?");
		View.Button("TutorialQuitButton", game.tutorialQuitPopup.transform, -220f, 0f, game, "LoadMainMenu", "Quit");
		View.Button("TutorialResumeButton", game.tutorialQuitPopup.transform, 220f, 0f, game, "ToggleTutorialQuitPopup", "Resume");
		game.tutorialQuitPopup.SetActive(false);

		var xp = View.Make<UnlockScreen>("UnlockScreen", hud, -1080f, 160f);
		xp.transform.localPosition += new Vector3(0f, 0f, -4f); // over the hand
		// The buttons are set before Fill, which only fills empty fields, so Fill leaves them in
		// place.
		xp.buttonOkay = View.Button("PlayAgainButton", xp.transform, -220f, -500f, game, "GoToNextGame", "Onward!");
		xp.buttonQuit = View.Button("XPMainMenuButton", xp.transform, 220f, -500f, game, "LoadMainMenu", "Main Menu");
		game.unlockScreen = View.Fill(xp);
		xp.progressBar.slicedSpriteBar = View.Make<tk2dSlicedSprite>("Bar", xp.progressBar.transform);
		game.spaceSceneManager = View.Make<SpaceSceneManager>("SpaceSceneManager");

		// Fill runs last, keeping every field set above and giving each remaining field a child.
		// Empty then takes back the four that Game sets while playing.
		Empty(View.Fill(game), "rewardCard", "currentReminderText", "currentRulesPage", "roundOverText");
		// Two of the parts Fill made; both start hidden.
		game.ropeProgressBar.gameObject.SetActive(false);
		game.continueTutorialButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the layer of this object only. Children made earlier keep their own layer, which is why
	/// the builders call it before adding children.
	/// </summary>
	static T Ui<T>(T part) where T : Component
	{
		Ui(part.gameObject);
		return part;
	}

	static GameObject Ui(GameObject part)
	{
		part.layer = View.UI_LAYER;
		return part;
	}

	// Takes back what Fill gave to fields that the scripts set while playing.
	static T Empty<T>(T script, params string[] fields) where T : Component
	{
		foreach (string name in fields)
		{
			// GetField without flags finds only public fields of T, the static type. A name that
			// is not one of them gives null, and the next line throws.
			var field = typeof(T).GetField(name);
			var part = field.GetValue(script) as Object;
			if (part != null)
				Object.DestroyImmediate(part is Component c ? c.gameObject : part);
			// The field is nulled even when nothing was there.
			field.SetValue(script, null);
		}
		return script;
	}
}

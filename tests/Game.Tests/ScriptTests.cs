// Each script that a scene places, on an engine object, ticked through frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ScriptTests : Harness
{
	// The script on an inactive object, set as a scene would (setup, then View.Fill), then activated.
	static T Place<T>(Action<T> setup = null, bool fill = true, Transform parent = null) where T : Component
	{
		var go = new GameObject(typeof(T).Name);
		// The object starts inactive so Awake and OnEnable wait until setup and View.Fill have
		// run.
		go.SetActive(false);
		// SetParent with false keeps the local position, rotation and scale rather than the world
		// ones.
		if (parent != null)
			go.transform.SetParent(parent, false);
		var script = go.AddComponent<T>();
		setup?.Invoke(script);
		if (fill)
			View.Fill(script);
		go.SetActive(true);
		return script;
	}

	/// <summary>
	/// Passes when actual lies within the tolerance either side of expected.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.02f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

	[Theory]
	[InlineData("Mover"), InlineData("Scaler"), InlineData("Fader"), InlineData("TextFader")]
	public void PingPongScriptsLoopThereAndBackPauseAtTimeScaleZeroAndRestoreOnDisable(string kind)
	{
		// progress: 0 at the start value, 1 at the end value, halfway at half time (each script's InOutSine ease)
		Behaviour script;
		Func<float> progress;
		switch (kind)
		{
			case "Mover":
				// The offset of 10 on x moves the object from 0 to 10, so x divided by 10 gives
				// the progress.
				var m = Place<PingPongMover>(x => x.offset = new Vector3(10f, 0f, 0f));
				(script, progress) = (m, () => m.transform.localPosition.x / 10f);
				break;
			case "Scaler":
				// A multiplier of 2 takes the scale from 1 to 2, so scale minus 1 gives the
				// progress.
				var s = Place<PingPongScaler>(x => x.scaleMultiplier = 2f);
				(script, progress) = (s, () => s.transform.localScale.x - 1f);
				break;
			case "Fader":
				// From white to black red falls from 1 to 0, so 1 minus red gives the progress.
				var f = Place<PingPongFader>(x => x.endColor = Color.black);
				(script, progress) = (f, () => 1f - f.sprite.color.r);
				break;
			default:
				var t = Place<PingPongTextFader>(x => x.endColor = Color.black);
				(script, progress) = (t, () => 1f - t.textMesh.color.r);
				break;
		}
		// One leg takes 60 frames: half at 30, the end at 60 and back at the start 60 frames
		// later.
		Near(0f, progress());
		Engine.Frames(30);
		Near(0.5f, progress());
		Engine.Frames(30);
		Near(1f, progress());
		Engine.Frames(60);
		Near(0f, progress());
		// Fifteen frames into a leg the value lies strictly between the ends, so the pause can be
		// seen.
		Engine.Frames(15);
		float paused = progress();
		Assert.InRange(paused, 0.05f, 0.95f);
		// At time scale 0 no time passes, so the value holds for 30 frames; 15 more frames at
		// scale 1 then reach halfway, 15 plus 15.
		Time.timeScale = 0f;
		Engine.Frames(30);
		Assert.Equal(paused, progress());
		Time.timeScale = 1f;
		Engine.Frames(15);
		Near(0.5f, progress());
		// Disabling the script puts the start value back at once.
		script.enabled = false;
		Assert.Equal(0f, progress());
	}

	[Fact]
	public void RotaterSpinsAtItsSpeedPerSecondAndGifCyclerLoopsItsFrames()
	{
		// At 90 degrees a second, 60 frames turn it to 90 on z and leave x at 0.
		var rotater = Place<Rotater>(r => r.zRotationSpeed = 90f);
		var gif = Place<GifCycler>(g => g.sprites = new List<Sprite> { Helpers.GetSprite("a"), Helpers.GetSprite("b"), Helpers.GetSprite("c") });
		Engine.Frame();
		Assert.Equal("1.", gif.frameCounter.text);
		Assert.Same(gif.sprites[0], gif.spriteRenderer.sprite);
		// By frame 60 the third sprite shows; 31 frames later the cycle is back at the first.
		Engine.Frames(59);
		Near(90f, rotater.transform.eulerAngles.z, 0.1f);
		Assert.Equal(0f, rotater.transform.eulerAngles.x);
		Assert.Equal("3.", gif.frameCounter.text);
		Assert.Same(gif.sprites[2], gif.spriteRenderer.sprite);
		Engine.Frames(31);
		Assert.Equal("1.", gif.frameCounter.text);
	}

	[Fact]
	public void ScrollingBackgroundMovesLeftAndWrapsTheLeftmostSpriteToTheBack()
	{
		var bg = Place<ScrollingBackground>(b =>
		{
			b.spriteRenderers = Enumerable.Range(0, 3).Select(i => View.Make<SpriteRenderer>("Back" + i, b.transform)).ToList();
			// Three sprites 300 wide; after 60 frames sprite 1 is at -160 and sprite 2 at 140, and
			// sprite 0 has wrapped to 300 past sprite 2.
			b.spriteRendererWidths = new List<int> { 300, 300, 300 };
		});
		Engine.Frames(60);
		var x = bg.spriteRenderers.Select(r => r.transform.localPosition.x).ToArray();
		Near(-160f, x[1], 0.1f);
		Near(140f, x[2], 0.1f);
		Near(x[2] + 300f, x[0], 0.5f);
	}

	[Fact]
	public void CardCaroselShowsTenCardsScrollsThemAndRenewsThemOnN()
	{
		var sun = new GameObject("Sun").transform;
		var single = new GameObject("SingleSun").transform;
		var carosel = Place<CardCarosel>(c => { c.sun = sun; c.singleSun = single; });
		Engine.Frames(10);
		var cards = carosel.GetComponentsInChildren<CardObject>();
		Assert.Equal(10, cards.Length);
		Assert.Equal(CardType.OrbitalLab, cards[0].card.type);
		Assert.Equal(CardType.Metropolis, cards[4].card.type);
		// Ten cards start 155 apart from -300 and drift 0.2 a frame: after 10 frames card 0 is at
		// -302 and card 9 at -300 + 1395 - 2 = 1093.
		Near(-300f - 0.2f * 10, cards[0].transform.localPosition.x, 0.01f);
		Near(-300f + 155f * 9 - 0.2f * 10, cards[9].transform.localPosition.x, 0.01f);
		// The sun moves 4 a frame, -439 to -399, and the single sun 10 a frame.
		Assert.Equal(-439f + 4f * 10, sun.localPosition.x);
		Assert.Equal(-4000f + 10f * 10, single.localPosition.x);
		Input.PressKey(KeyCode.N);
		Engine.Frames(2);
		// Destroyed objects compare equal to null through Unity's equality, hence == null rather
		// than Assert.Null.
		Assert.All(cards, c => Assert.True(c == null));
		cards = carosel.GetComponentsInChildren<CardObject>();
		Assert.Equal(10, cards.Length);
		// The new cards and the sun start back at their first positions.
		Assert.Equal(-300f, cards[0].transform.localPosition.x);
		Assert.Equal(-439f, sun.localPosition.x);
	}

	[Fact]
	public void FireworkRisesSinksAndBurstsIntoTwentySparksThatFadeAndEnd()
	{
		var sky = new GameObject("Sky").transform;
		var firework = View.Make<SpriteRenderer>("Firework", sky).gameObject.AddComponent<Firework>();
		// The rocket rises into 100 to 600 within 60 frames and is gone by frame 200.
		firework.Init(fwColor: Color.red);
		Engine.Frames(60);
		Assert.InRange(firework.transform.position.y, 100f, 600f);
		Engine.Frames(140);
		Assert.True(firework == null);
		var sparks = sky.GetComponentsInChildren<FireworkSpark>();
		// The burst leaves 20 sparks at different places, red with alpha below 0.9 after 120
		// frames and all gone 60 frames later.
		Assert.Equal(20, sparks.Length);
		Assert.Contains(sparks, s => s.transform.position != sparks[0].transform.position);
		Engine.Frames(120);
		Assert.All(sparks, s => Assert.Equal((1f, 0f), (s.spriteRenderer.color.r, s.spriteRenderer.color.g)));
		Assert.All(sparks, s => Assert.InRange(s.spriteRenderer.color.a, 0f, 0.9f));
		Engine.Frames(60);
		Assert.Empty(sky.GetComponentsInChildren<FireworkSpark>());
	}

	[Fact]
	public void TimedSpriteShowsItsSpriteAndEndsAfterItsDurationOnly()
	{
		// A disabled Temporary is attached, so only the TimedSprite's own duration can end it.
		TimedSprite Timed() => Place<TimedSprite>(t => { t.temporary = t.gameObject.AddComponent<Temporary>(); t.temporary.enabled = false; });
		var sprite = Helpers.GetSprite("star");
		TimedSprite timed = Timed(), kept = Timed();
		timed.Init(sprite, Color.green, 1f);
		kept.Init(sprite, Color.blue);
		Assert.Same(sprite, timed.spriteRenderer.sprite);
		Assert.Equal(Color.green, timed.spriteRenderer.color);
		// A duration of 1 second is 60 frames: the sprite is alive at 50 and gone by 70, while the
		// one given no duration stays.
		Engine.Frames(50);
		Assert.True(timed != null);
		Engine.Frames(20);
		Assert.True(timed == null);
		Assert.True(kept != null);
	}

	[Fact]
	public void TutorialArrowPointsAtItsTargetFromADistanceAndBobs()
	{
		var arrow = Place<TutorialArrow>(a =>
		{
			a.arrowRenderer = View.Make<SpriteRenderer>("Arrow", a.transform);
			a.mover = a.arrowRenderer.gameObject.AddComponent<PingPongMover>();
			a.mover.offset = new Vector3(0f, -20f, 0f);
		});
		var target = View.Obj("Target", null, 100f, 50f).transform;
		// The arrow sits on the target at (100, 50); Left turns it to 90 degrees, distance 30 and
		// x offset 5 place the sprite.
		arrow.Init(target, ArrowDirection.Left, 30f, false, 5f);
		Assert.Equal(new Vector3(100f, 50f, 0f), arrow.transform.position);
		Near(90f, arrow.transform.localRotation.eulerAngles.z, 0.01f);
		Assert.Equal(0, arrow.arrowRenderer.gameObject.layer);
		Engine.Frames(60);
		// Bobbing adds the mover's -20 to the distance: after 60 frames y is -30 - 20 = -50.
		Near(-50f, arrow.arrowRenderer.transform.localPosition.y, 0.1f);
		Assert.Equal(5f, arrow.arrowRenderer.transform.localPosition.x);
		// Init again with Down and 40 resets y to -40 and turns the arrow to 180.
		arrow.Init(target, ArrowDirection.Down, 40f);
		Near(-40f, arrow.arrowRenderer.transform.localPosition.y, 0.01f);
		Near(180f, arrow.transform.localRotation.eulerAngles.z, 0.01f);
	}

	[Fact]
	public void RoundTextFliesToTheMiddleWaitsLeavesAndClearsTheGamesReference()
	{
		var holder = new GameObject("Game");
		holder.SetActive(false);
		var game = holder.AddComponent<Game>();
		game.enabled = false;
		holder.SetActive(true);
		var round = Place<RoundText>();
		game.roundOverText = round;
		// The text reaches (1885, 883) by frame 95 and waits there through frame 150.
		Engine.Frames(95);
		Assert.Equal(new Vector3(1885f, 883f, 0f), round.transform.position);
		Engine.Frames(55);
		Assert.Equal(new Vector3(1885f, 883f, 0f), round.transform.position);
		// It then moves up and is destroyed by frame 255, clearing game.roundOverText.
		Engine.Frames(45);
		Assert.InRange(round.transform.position.y, 900f, 1783f);
		Engine.Frames(60);
		Assert.True(round == null);
		Assert.Null(game.roundOverText);
	}

	[Fact]
	public void SpaceSceneManagerSwapsInARandomSpaceSceneOnItsLayerWithFasterStars()
	{
		// Not filled, so SwitchScene picks the scene itself.
		var manager = Place<SpaceSceneManager>(fill: false);
		manager.SwitchScene();
		var first = manager.currentScene;
		Assert.StartsWith("SpaceScene", first.name);
		Assert.Same(manager.transform, first.transform.parent);
		// The scene goes on layer 9 with its stars' scroll speed set to 6.
		Assert.Equal(9, first.layer);
		Assert.Equal(6f, first.GetComponentInChildren<StarFlickering>().scrollSpeed.x);
		// A second switch destroys the first scene by the next frame, leaving one child.
		manager.SwitchScene();
		Engine.Frame();
		Assert.True(first == null);
		Assert.Equal(1, manager.transform.childCount);
	}

	[Fact]
	public void SmallViewScriptsTintSortShowAndHideAsTheyDescribe()
	{
		var dark = new Color(0.2f, 0.2f, 0.3f);
		var setter = Place<ColorSetter>(c => c.darkWorldColor = dark);
		var hover = Place<HoverColorChanger>(h => h.newColor = Color.yellow);
		var sorter = Place<SetRendererSortingLayerAndSortingOrder>(s =>
		{
			(s.sortOrder, s.sortingLayer) = (5, "UI");
			View.Make<SpriteRenderer>("Child", s.transform);
			s.gameObject.AddComponent<MeshRenderer>();
		});
		var atRank = Place<EnabledAtRank>(e =>
		{
			e.rank = 3;
			e.questionMarkObject = new GameObject("QuestionMark");
			View.Obj("Reward", e.transform);
		});
		var help = Place<HelpPage>();
		var version = Place<VersionNum>();
		// The text is red before the first frame, so that is the color restored on hover out; the
		// sprite goes back to white.
		hover.text.color = Color.red;
		Engine.Frame();
		Assert.Equal(new[] { dark, dark, dark }, new[] { setter.sprite.color, setter.tk2dSprite.color, setter.textMesh.color });
		hover.uiItem.SimulateHoverOver();
		Assert.Equal((Color.yellow, Color.yellow), (hover.text.color, hover.sprite.color));
		hover.uiItem.SimulateHoverOut();
		Assert.Equal((Color.red, Color.white), (hover.text.color, hover.sprite.color));
		Assert.All(sorter.GetComponentsInChildren<Renderer>(), r => Assert.Equal((5, "UI"), (r.sortingOrder, r.sortingLayerName)));
		// SetOrder is applied again on reactivation, including to a renderer added after it.
		sorter.SetOrder(7, "Top");
		View.Make<SpriteRenderer>("Later", sorter.transform);
		sorter.gameObject.SetActive(false);
		sorter.gameObject.SetActive(true);
		Assert.All(sorter.GetComponentsInChildren<Renderer>(), r => Assert.Equal((7, "Top"), (r.sortingOrder, r.sortingLayerName)));
		// Below rank 3 the reward child is hidden and the question mark shown; reactivating after
		// SetRank(3) swaps them.
		Assert.Equal((false, true), (atRank.transform.GetChild(0).gameObject.activeSelf, atRank.questionMarkObject.activeSelf));
		RankManager.Instance.SetRank(3);
		atRank.gameObject.SetActive(false);
		atRank.gameObject.SetActive(true);
		Assert.Equal((true, false), (atRank.transform.GetChild(0).gameObject.activeSelf, atRank.questionMarkObject.activeSelf));
		Assert.False(help.helpObject.activeSelf);
		help.helpObject.SetActive(true);
		Engine.Frame();
		Assert.True(help.helpObject.activeSelf);
		// Any click closes the help page.
		Input.Click(0);
		Engine.Frames(2);
		Assert.False(help.helpObject.activeSelf);
		Assert.Equal("v1.05d", version.versionNumText.text);
	}

	[Fact]
	public void FpsDisplayShowsTheFrameRateAndFpsCapHoldsFramesToItsRate()
	{
		var display = Place<FPSDisplay>();
		Engine.Frames(120);
		// After 120 frames the display reads 60 fps.
		Assert.Equal("60 fps", display.textMesh.text);
		Place<FPSCap>(c => c.frameRate = 30);
		var clock = Stopwatch.StartNew();
		// Ten frames capped at 30 per second take about 333 ms; the check asks for at least 150.
		Engine.Frames(10);
		Assert.True(clock.ElapsedMilliseconds >= 150, clock.ElapsedMilliseconds + " ms");
	}

	[Fact]
	public void CamBorderDrawsAGuiBoxRoundItsCamera()
	{
		Place<CamBorder>(c => c.gameObject.AddComponent<Camera>().rect = new Rect(0.25f, 0.25f, 0.5f, 0.5f));
		Engine.Frame();
		// A camera rect of 0.25, 0.25, 0.5, 0.5 on a 1280 by 720 screen draws the box at 320, 180,
		// 640 by 360.
		var box = Assert.Single(GUI.LastBoxes).rect;
		Assert.Equal((320f, 180f, 640f, 360f), (box.x, box.y, box.width, box.height));
	}

	[Fact]
	public void ErrorHandlerShowsTheFirstErrorOnceAndKeepsTheLatestHundredDistinctEntries()
	{
		var handler = Place<ErrorHandler>();
		Assert.False(handler.debugText.gameObject.activeSelf);
		// Only the first error is shown; the second is not added to the text.
		Debug.LogError("first failure");
		Debug.LogError("second failure");
		Assert.True(handler.debugText.gameObject.activeSelf);
		Assert.Contains("first failure", handler.debugText.text);
		Assert.DoesNotContain("second failure", handler.debugText.text);
		for (int i = 0; i < 100; i++)
			Debug.Log("entry " + i);
		// Logging entry 0 again moves it to the end instead of adding it twice; with 100 entries
		// kept, entry 1 is now first.
		Debug.Log("entry 0");
		Assert.Equal(100, handler.logEntries.Count);
		Assert.Equal(new[] { "Log: entry 1", "Log: entry 0" }, new[] { handler.logEntries.First().logCondition, handler.logEntries.Last().logCondition });
		// A second handler destroys itself and the first stays the instance.
		var copy = Place<ErrorHandler>();
		Engine.Frame();
		Assert.True(copy == null);
		Assert.Same(handler, ErrorHandler.instance);
	}

	[Fact]
	public void CheatCodeFiresAfterItsKeySequenceAndAWrongKeyStartsOver()
	{
		int fired = 0;
		var cheat = Place<CheatCode>(c => { c.codeEnteredAction = new UnityEvent(); c.codeEnteredAction.AddListener(() => fired++); });
		void Press(KeyCode key, int times) { for (int i = 0; i < times; i++) { Input.PressKey(key); Engine.Frames(2); } }
		// The down press breaks the run of nine, and the following ten ups do not fire the action;
		// by the end of the later 12 ups it has fired once.
		Press(KeyCode.UpArrow, 9);
		Press(KeyCode.DownArrow, 1);
		Press(KeyCode.UpArrow, 10);
		Assert.Equal(0, fired);
		Press(KeyCode.UpArrow, 1);
		Press(KeyCode.UpArrow, 11);
		Assert.Equal(1, fired);
	}

	[Fact]
	public void CardGrabberWritesAPngOfEveryCardType()
	{
		var grabber = Place<CardGrabber>(g => g.cardTypes = new List<CardType>(), false);
		Engine.Frame();
		int count = grabber.cardTypes.Count;
		// Every CardType value below 1000 except four is grabbed.
		Assert.Equal(Enum.GetValues(typeof(CardType)).Cast<int>().Count(t => t < 1000) - 4, count);
		// Each card is given 37 frames plus 40 to spare, and the files are named 1.png to
		// count.png.
		Engine.Frames(37 * count + 40);
		var files = Directory.GetFiles(dataPath, "*.png").Select(Path.GetFileName).OrderBy(f => f).ToList();
		Assert.Equal(Enumerable.Range(1, count).Select(i => i + ".png").OrderBy(f => f), files);
		var png = File.ReadAllBytes(Path.Combine(dataPath, "1.png"));
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// Reads two big-endian 32-bit integers from bytes 16 to 19 and 20 to 23, the width and
		// height in the PNG header: 200 by 300.
		Assert.Equal((200, 300), (png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]));
	}

	[Fact]
	public void LevelsListTheirLevelsAndKeepCompletionInPlayerPrefs()
	{
		Levels.Init();
		// Level 1 has 4 captains and 10 starting turns, level 2 one of each.
		Assert.Equal(24, Levels.dict.Count);
		Assert.Equal((4, 10), (Levels.dict[1].numCaptains, Levels.dict[1].startingTurns));
		Assert.Equal((1, 1), (Levels.dict[2].numCaptains, Levels.dict[2].startingTurns));
		Levels.ResetSave();
		// Completion survives Engine.Reset through PlayerPrefs as one y or n per level, so level 2
		// is the second character.
		Levels.LevelCompleted(2);
		Engine.Reset();
		Assert.True(Levels.IsComplete(2));
		Assert.False(Levels.IsComplete(1));
		Assert.Equal("ny" + new string('n', 22), PlayerPrefs.GetString("levelsCompleted"));
		Levels.ResetSave();
		Assert.False(Levels.IsComplete(2));
	}

	[Fact]
	public void Tk2dExtensionsChangeOneChannelOrAxisAndReadSizes()
	{
		var text = Place<tk2dTextMesh>();
		text.color = new Color(0.1f, 0.2f, 0.3f, 1f);
		text.SetAlpha(0.5f);
		// SetColor changes only red, green and blue, so the alpha set before stays 0.5.
		text.SetColor(1f, 1f, 1f);
		Assert.Equal(new Color(1f, 1f, 1f, 0.5f), text.color);
		var sprite = Place<tk2dSprite>(s =>
		{
			s.gameObject.AddComponent<SpriteRenderer>().sprite = Helpers.GetSprite("box");
			s.Collection = s.gameObject.AddComponent<tk2dSpriteCollectionData>();
			s.Collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "box", boundsData = new[] { Vector3.zero, new Vector3(3f, 4f, 0f) } } };
		});
		sprite.transform.localScale = new Vector3(2f, 1f, 1f);
		sprite.SetRed(0f);
		// SetRed and SetScaleY change only one part: color red becomes 0, and the scale (1, 1, 1)
		// becomes (1, 5, 1).
		sprite.SetScaleY(5f);
		Assert.Equal(new Color(0f, 1f, 1f, 1f), sprite.color);
		Assert.Equal(new Vector3(1f, 5f, 1f), sprite.scale);
		// GetWidth and GetHeight read the transform scale (2, 1); the sprite sizes come from the
		// definition's bounds, 3 by 4.
		Assert.Equal((2f, 1f), (sprite.GetWidth(), sprite.GetHeight()));
		Assert.Equal((3f, 4f), (sprite.GetSpriteWidth(), sprite.Collection.GetSpriteHeight("box")));
		var layout = Place<tk2dUILayout>();
		layout.transform.localScale = new Vector3(3f, 2f, 1f);
		// The layout's size is its transform scale, 3 by 2.
		Assert.Equal((3f, 2f), (layout.GetWidth(), layout.GetHeight()));
	}

	[Fact]
	public void PersistentSingletonsSurviveASceneLoadAndOtherObjectsDoNot()
	{
		var kept = Place<DontDestroyOnLoad>(fill: false);
		var fps = Place<FPSDisplay>();
		var plain = new GameObject("Plain");
		// Loading a scene keeps the DontDestroyOnLoad object and the FPS display but destroys the
		// plain object, and the loader scene brings its Loader.
		Engine.LoadScene("loader");
		Assert.True(kept != null && fps != null);
		Assert.True(plain == null);
		Assert.Same(kept, DontDestroyOnLoad.Instance);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<Loader>());
	}
}

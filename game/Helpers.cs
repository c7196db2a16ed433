/*
 * Shared helpers, most of them extension methods: prefabs and sprites loaded by name, colours from
 * 0-255 values or hex strings, random picks (Unity's Random, so a seed repeats them), list
 * shuffling and clearing, transform and layer shortcuts, delayed calls on a MonoBehaviour, a guard
 * counter for while loops, the saved volumes, scene checks, the board shake, mouse picking and the
 * mapping of a board position to the tk2d (UI) camera's world.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using Gamelogic.Grids;
using UnityEngine;

public static class Helpers
{
	const int MAX_WHILE_LOOP_TICKS = 10000;
	static int whileLoopCounter;

	// The new object keeps its prefab's local position under the parent; the callers pass true
	// where they put it into a container (a card on its cell, a line in a list), which is the same.
	public static GameObject Create(string prefabName, Transform parent = null, bool inContainer = false)
	{
		return Object.Instantiate(Resources.Load<GameObject>(prefabName), parent, false);
	}

	public static T CreateInstance<T>(string prefabName, Transform parent = null, bool inContainer = false) where T : Component
	{
		return Create(prefabName, parent, inContainer).GetComponent<T>();
	}

	public static Sprite GetSprite(string spriteName)
	{
		return Resources.Load<Sprite>(spriteName);
	}

	public static Color Color255(int r, int g, int b, int a = 255)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	// "RRGGBB" or "RRGGBBAA"
	public static Color HexToColor(string hex)
	{
		int r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		int g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		int b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		int a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : 255;
		return Color255(r, g, b, a);
	}

	public static Color AlphaAdjustedColor(Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	public static T RandomElement<T>(this IList<T> list)
	{
		return list[Random.Range(0, list.Count)];
	}

	public static int RandomIntFromRange(int min, int maxExclusive)
	{
		return Random.Range(min, maxExclusive);
	}

	public static int RandomIntFromRangeInclusive(int min, int max)
	{
		return Random.Range(min, max + 1);
	}

	public static float RandomFloatFromRangeInclusive(float min, float max)
	{
		return Random.Range(min, max);
	}

	public static bool ChanceRoll(int percent)
	{
		return Random.Range(0, 100) < percent;
	}

	public static Vector3 RandomShifted(this Vector3 position, float amount)
	{
		return position + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0f);
	}

	public static int AtLeast(this int value, int min)
	{
		return Mathf.Max(value, min);
	}

	// The point at fraction t (0..1) of a full turn on the circle of this radius round center.
	public static Vector3 CirclePoint(float t, float radius, Vector3 center)
	{
		float angle = t * 2f * Mathf.PI;
		return center + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * radius;
	}

	public static void ClearAndDestroyList<T>(this List<T> list) where T : Component
	{
		foreach (T item in list)
		{
			if (item != null)
				item.gameObject.DestroySelf();
		}
		list.Clear();
	}

	public static void DestroySelf(this GameObject gameObject)
	{
		Object.Destroy(gameObject);
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach (Transform child in gameObject.transform)
			child.gameObject.SetLayerRecursively(layer);
	}

	public static void SetLocalPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		position.x = x;
		transform.localPosition = position;
	}

	public static void SetLocalPositionY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		position.y = y;
		transform.localPosition = position;
	}

	public static void SetPositionY(this Transform transform, float y)
	{
		Vector3 position = transform.position;
		position.y = y;
		transform.position = position;
	}

	// Runs the action on the next frame, or after delay seconds (scaled time).
	public static void CallActionDelayed(this MonoBehaviour behaviour, System.Action action, float delay = 0f)
	{
		behaviour.StartCoroutine(CallActionDelayedRoutine(action, delay));
	}

	static IEnumerator CallActionDelayedRoutine(System.Action action, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		else
			yield return null;
		action();
	}

	public static void StartWhileLoopCounter()
	{
		whileLoopCounter = 0;
	}

	// False once the loop has run MAX_WHILE_LOOP_TICKS times since StartWhileLoopCounter.
	public static bool WhileLoopTick(bool logError)
	{
		whileLoopCounter++;
		if (whileLoopCounter <= MAX_WHILE_LOOP_TICKS)
			return true;
		if (logError)
			Debug.LogError("While loop stopped after " + MAX_WHILE_LOOP_TICKS + " ticks");
		return false;
	}

	public static void TimeScaleOne()
	{
		Time.timeScale = 1f;
	}

	// Applies the saved volumes as VolumeControl does (scrollbar value less 0.05).
	public static void LoadSoundValues()
	{
		SoundManager.SetSoundVolume(SaveManager.GetInt("soundVolume", 25) / 100f - 0.05f);
		MusicManager.SetMusicVolume(SaveManager.GetInt("musicVolume", 25) / 100f - 0.05f);
	}

	public static bool IsGameScene()
	{
		return Application.loadedLevelName == "game";
	}

	public static bool IsSceneLoading()
	{
		return Application.isLoadingLevel;
	}

	// A beta build is one whose version string says so.
	public static bool IsBeta()
	{
		return Constants.VERSION_NUMBER.ToLower().Contains("beta");
	}

	public static void ShakeBoard(float duration, float strength, int vibrato)
	{
		Board.Instance.transform.DOShakePosition(duration, strength, vibrato);
	}

	// The collider under the mouse as seen through this camera, or null.
	public static Collider RaycastFromMouse(Camera camera)
	{
		RaycastHit hit;
		if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
			return hit.collider;
		return null;
	}

	// A position seen by the game's main camera, as the point at the same place on screen in the
	// tk2d camera's world.
	public static Vector3 TranslateFromMainWorldToTk2dWorld(this Vector3 position)
	{
		Game game = Game.Instance;
		return game.tk2dCamera.ScreenToWorldPoint(game.mainCamera.WorldToScreenPoint(position));
	}

	public static List<RectCell> ToCells(this List<RectPoint> points)
	{
		return points.Select(p => Board.Instance.grid[p]).ToList();
	}
}

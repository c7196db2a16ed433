/*
 * The player: registers the views, loads the first scene and runs frames. It reads one command a
 * line from standard input, runs it, and prints the screen: every active text with its object's
 * name and screen position, and the active buttons.
 *   frames N | click NAME | key KEYCODE | mouse X Y | left X Y | right X Y | scroll N | quit
 * The web stand-in serves the studio's documents from WEB_ROOT (default: the shipped www folder)
 * and HTTP_PROXY points the game's web hosts at it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;

public static class PlayerProgram
{
	const int SETTLE_FRAMES = 30;

	public static void Main()
	{
		Environment.SetEnvironmentVariable("HTTP_PROXY", WebServer.Start(Environment.GetEnvironmentVariable("WEB_ROOT") ?? Path.Combine(AppContext.BaseDirectory, "www")));
		Views.Register();
		Engine.LoadScene("loader");
		Engine.Frames(SETTLE_FRAMES);
		PrintScreen();
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Console.WriteLine("> " + line.Trim());
			if (!Run(words))
				Console.WriteLine("Commands: frames N | click NAME | key KEYCODE | mouse X Y | left X Y | right X Y | scroll N | quit");
			else if (!Engine.Quitting)
				PrintScreen();
		}
		if (!Engine.Quitting)
		{
			Application.Quit();
			Engine.Frame();
		}
	}

	static bool Run(string[] words)
	{
		float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "frames" when words.Length == 2:
				Engine.Frames((int)Number(1));
				return true;
			case "click" when words.Length >= 2:
				if (Click(string.Join(" ", words.Skip(1))) is string refused)
					Console.WriteLine(refused);
				break;
			case "key" when words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key):
				Input.PressKey(key);
				break;
			case "mouse" when words.Length == 3:
				Input.SetMousePosition(Number(1), Number(2));
				break;
			case "left" when words.Length == 3:
			case "right" when words.Length == 3:
				Input.SetMousePosition(Number(1), Number(2));
				Engine.Frame();
				Input.Click(words[0] == "left" ? 0 : 1);
				break;
			case "scroll" when words.Length == 2:
				Input.Scroll(Number(1));
				break;
			case "quit":
				Application.Quit();
				Engine.Frame();
				return true;
			default:
				return false;
		}
		Engine.Frames(SETTLE_FRAMES);
		return true;
	}

	// Clicks the active button of that name, unless another collider takes the mouse's click there; says why not.
	public static string Click(string name)
	{
		var button = Buttons().FirstOrDefault(b => b.name == name);
		if (button == null)
			return "No button " + name;
		if (CoveredBy(button) is Collider cover)
			return "Button " + name + " is covered by " + cover.name;
		button.SimulateClick();
		return null;
	}

	static tk2dUIItem[] Buttons()
	{
		return Engine.AllObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<tk2dUIItem>()).Where(b => b != null && b.enabled).ToArray();
	}

	static Camera CameraOf(Component c) => Camera.allCameras.Where(k => (k.cullingMask & (1 << c.gameObject.layer)) != 0).OrderByDescending(k => k.depth).FirstOrDefault() ?? Camera.main;

	// The collider that the mouse's click at the button's point hits, where it is not the button's (a blocker, a click shield).
	static Collider CoveredBy(tk2dUIItem button)
	{
		var camera = CameraOf(button);
		if (camera == null || !Physics.Raycast(camera.ScreenPointToRay(camera.WorldToScreenPoint(button.transform.position)), out RaycastHit hit, camera.farClipPlane, camera.cullingMask & Physics.DefaultRaycastLayers))
			return null;
		return hit.collider.gameObject == button.gameObject ? null : hit.collider;
	}

	static string At(Component c)
	{
		var camera = CameraOf(c);
		Vector3 p = camera == null ? c.transform.position : camera.WorldToScreenPoint(c.transform.position);
		return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0})", p.x, p.y);
	}

	static void PrintScreen()
	{
		Console.WriteLine("---- screen: " + Application.loadedLevelName);
		foreach (var text in Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<TextMeshPro>()).Where(t => t.enabled && t.color.a > 0f && !string.IsNullOrEmpty(t.text)))
			Console.WriteLine("text {0} {1}: {2}", text.name, At(text), text.text.Replace("\n", " / "));
		foreach (var text in Engine.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<tk2dTextMesh>()).Where(t => !string.IsNullOrEmpty(t.text)))
			Console.WriteLine("text {0} {1}: {2}", text.name, At(text), text.text.Replace("\n", " / "));
		foreach (var button in Buttons())
			Console.WriteLine("button {0} {1}", button.name, At(button));
	}
}

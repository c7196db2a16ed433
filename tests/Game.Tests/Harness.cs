// Shared set-up for the tests: a fresh data folder, the views registered, a reset engine and an empty save.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Harness : IDisposable
{
	static bool registered;
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected Harness()
	{
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
		if (!registered)
			Views.Register();
		registered = true;
		Engine.Reset();
		foreach (var type in typeof(Game).Assembly.GetTypes()) // a quit leaves the singletons marked as shutting down
			for (var b = type.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(Singleton<>))
					b.GetField("isShuttingDown").SetValue(null, false);
		SaveManager.saveDelay = 0;
		SaveManager.loadDelay = 0;
		SaveManager.DeleteAll();
		UnlockManager.Init();
	}

	// A mouse click at the object's place on the screen, through the camera that shows its layer.
	protected static void Mouse(Component part, int button = 0, int frames = 30)
	{
		var camera = Camera.allCameras.OrderByDescending(c => c.depth).First(c => (c.cullingMask & 1 << part.gameObject.layer) != 0);
		var at = camera.WorldToScreenPoint(part.transform.position);
		Input.SetMousePosition(at.x, at.y);
		Engine.Frame();
		if (button >= 0)
			Input.Click(button);
		Engine.Frames(frames);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(dataPath, true);
	}
}

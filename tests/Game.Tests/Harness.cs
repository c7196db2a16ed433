// Shared set-up for the tests: a fresh data folder, the views registered, a reset engine and an empty save.
using System;
using System.IO;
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

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(dataPath, true);
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine stand-in afresh, with its own data folder and captured output.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest() {
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", dataDir);
		Console.SetOut(output);
		Restart();
	}

	/// <summary>A new start of the app: the same data folder, everything else new.</summary>
	protected void Restart() {
		Player.Reset();
		// A new process: the game's static fields start again from their initialisers.
		foreach (var type in typeof(AppSettings).Assembly.GetTypes())
			if (type.TypeInitializer != null && !type.ContainsGenericParameters && !(type.Namespace ?? "").StartsWith("UnityEngine"))
				type.TypeInitializer.Invoke(null, null);
	}

	protected string Output { get { return output.ToString(); } }

	/// <summary>Loads a scene of the example the way the start does, and runs its first frame.</summary>
	protected void Start(int scene) {
		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		Player.Frame();
		Player.Frame();
	}

	public void Dispose() {
		Console.SetOut(console);
		if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
	}
}

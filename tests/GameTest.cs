using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
	protected void Restart(System.Action beforeStart = null) {
		Player.Reset();
		if (beforeStart != null) beforeStart();
		// A new process: the game's static fields take their first values again (collections new and empty).
		foreach (var pair in StaticsAtStart) {
			var value = pair.Value is ICollection ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value;
			pair.Key.SetValue(null, value);
		}
	}

	static List<KeyValuePair<FieldInfo, object>> staticsAtStart;
	static List<KeyValuePair<FieldInfo, object>> StaticsAtStart {
		get {
			if (staticsAtStart != null) return staticsAtStart;
			staticsAtStart = new List<KeyValuePair<FieldInfo, object>>();
			foreach (var type in typeof(AppSettings).Assembly.GetTypes()) {
				if (type.ContainsGenericParameters || (type.Namespace ?? "").StartsWith("UnityEngine")) continue;
				foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) staticsAtStart.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
			}
			return staticsAtStart;
		}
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

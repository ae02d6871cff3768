using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts each test on a fresh run of the Player's scenes, with its own save folder.
public abstract class Play : IDisposable {
	protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "player-tests-" + Guid.NewGuid());
	protected readonly List<string> labels = new List<string>();

	protected Play() {
		Restart();
	}

	/// A new run of the game: the world, the clock and the static state start over, the save stays.
	protected void Restart() {
		Host.Reset();
		Application.persistentDataPath = saveFolder;
		Host.LabelShown += labels.Add;
		Manager.hasSurvivorPack = Manager.isDesktop = Manager.testEnding = Manager.isLoadingScene = false;
		Manager.everyplaypb = null;
		Singleton.hasSet = false;
		typeof(IAPpb).GetField("purchased", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	public void Dispose() {
		if(Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
	}

	protected static List<string> Log { get { return Host.log; } }
	protected static IEnumerable<string> Errors { get { return Host.log.Where(l => l.StartsWith("Error")); } }

	protected static void Boot(string scene) { Scenes.Boot(scene); }

	protected static void Run(params string[] commands) {
		foreach(var command in commands) Commands.Run(command);
	}

	/// Steps frames until the condition holds; false if it still fails after the given seconds.
	protected static bool Until(Func<bool> condition, float seconds) {
		for(var t = 0f; t < seconds; t += Host.Step) {
			if(condition()) return true;
			Host.Update();
		}
		return condition();
	}

	protected static T Find<T>(string name) where T : class { return GameObject.Find(name)?.GetComponent<T>(); }
}

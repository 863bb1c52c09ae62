// Base of the tests: each test boots the game as the host does, in a data folder of its own; the engine is one
// static world, so the tests run one at a time.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		EngineLoop.LogToConsole = false;
	}

	protected void Boot(string scene = GameHost.FirstScene) {
		GameHost.Boot(scene, dataPath);
	}

	// The game saves on threads of its own: let them finish before the data folder goes.
	protected static void WaitForSaves() {
		GameDataSaver saver = UnityEngine.Object.FindObjectOfType<GameDataSaver>();
		if (saver != null)
			System.Threading.SpinWait.SpinUntil(() => !saver.savingGameAsync && !saver.savingAchievementsAsync, 5000);
	}

	public void Dispose() {
		WaitForSaves();
		try { Directory.SetCurrentDirectory(Path.GetTempPath()); Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}

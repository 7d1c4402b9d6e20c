using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the README's start does, with a new saved-game folder, and drives it with typed commands.
static class Play
{
	// Each test run starts with an empty game server (what it keeps goes to a new folder).
	static Play()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N")));
	}

	public static string Fresh()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		return Restart();
	}

	public static string Restart()
	{
		Game.Launch();
		return Do("wait 3");
	}

	// closes the menus that greet a returning player, by the back key
	public static string CloseMenus()
	{
		string log = "";
		for (int n = 0; n < 10 && MenuManager.Instance.GetIsShowingMenu(); n++) log += Do("key escape", "wait 1");
		return log;
	}

	public static string Do(params string[] commands)
	{
		return string.Concat(commands.Select(Game.Command));
	}
}

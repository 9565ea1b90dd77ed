using System;
using System.IO;

/// <summary>Test set-up: a fresh world with its own save folder.</summary>
public static class World
{
	/// <summary>Host.Reset(), a new temp GAME_DATA_DIR (the other settings unset), Random.InitState(1); returns the data dir.</summary>
	public static string Fresh()
	{
		Host.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		foreach (string setting in new[] { "GAME_WORKSHOP_DIR", "GAME_EDIT_MOD", "GAME_INACTIVE_SECONDS" })
			Environment.SetEnvironmentVariable(setting, null);
		UnityEngine.Random.InitState(1);
		return dir;
	}

	/// <summary>Writes the mod "m1" (Modman, made on the butler) under dir's mods folder.</summary>
	public static void AddMod(string dir)
	{
		Directory.CreateDirectory(Path.Combine(dir, "mods", "m1"));
		File.WriteAllText(Path.Combine(dir, "mods", "m1", "mod.json"), """{"_NameID":"m1","_CharacterData":{"_Name":"Modman","_BaseGentelmanID":"butler"}}""");
	}
}

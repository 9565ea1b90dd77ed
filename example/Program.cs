using System;

/// <summary>`dotnet run --project example -- SCENE`: builds the scene, then runs commands read from stdin.</summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1) { Console.Error.WriteLine("usage: dotnet run --project example -- SCENE < commands"); return 1; }
		Host.Load(args[0]);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Host.Run(line);
			if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
		}
		// The input has ended: the player closes the game.
		UnityEngine.Application.Quit();
		return 0;
	}
}

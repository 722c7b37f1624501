/*
 * Drives the game from standard input: it sets the platform from GAME_PLATFORM, falling back to
 * Android when the variable is unset or unparsable, builds the scenes, then runs one command per
 * line.
 */
using System;
using UnityEngine;

public static class Program {
	public static void Main() {
		RuntimePlatform platform;
		Application.platform = Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), true, out platform) ? platform : RuntimePlatform.Android;
		Scene.RegisterScenes();
		Scene.BuildPersistentRoot();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			// Piped input is echoed, so the transcript shows each command just above its output.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			try {
				Console.Write(Scene.Run(line));
			} catch (Exception e) {
				Console.WriteLine("bad command: " + e.Message);
			}
		}
	}
}

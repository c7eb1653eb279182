// The start: the game's scene on the stand-ins, fed the player's commands one a line from standard input.
using System;
using UnityEngine;

public static class Program {
	public static void Main() {
		Scene scene = new Scene(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "save");
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) scene.Command(line);
		Engine.Quit();
	}
}

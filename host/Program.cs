// Starts the game: builds its scene, then reads one line at a time until the end of the input,
// "quit" or the game quits, and prints the screen after each.
using System;

Game game = new Game();
Console.Write(game.Show());
string line;
while (!game.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
	Console.WriteLine("> " + line);
	try {
		game.Run(line);
	} catch (Exception e) {
		Console.WriteLine("[host] " + e.Message);
	}
	Console.Write(game.Show());
}

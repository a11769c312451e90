// The start: loads the loading screen and the game scene, prints the screen, then passes on one
// command a line from standard input until `quit` or the end of input (see Commands). Saved values
// are kept in PlayerPrefs.json in the working directory; without it the game starts as new.
using System;
using UnityEngine;

PlayerPrefs.FilePath = "PlayerPrefs.json";
if (!GameScene.Load())
{
    Console.WriteLine("the game scene did not come up");
}
Console.Write(Commands.Run("show"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.Write(Commands.Run(line));
}

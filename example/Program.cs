using System;
using System.Globalization;
using UnityEngine;

// Starts the game as Unity would and reads one command a line: tap, wait SECONDS, enter NAME,
// hit GameOver, click NAME. A status line follows each.
GamePlayScene.Start();
Console.WriteLine(GamePlayScene.Status());
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine("> " + line);
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    var arg = words.Length > 1 ? words[1] : "";
    var done = words[0] switch
    {
        "tap" => Do(GamePlayScene.Tap),
        "wait" => Do(() => Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture))),
        "enter" => GamePlayScene.Enter(arg),
        "hit" => arg == "GameOver" && GamePlayScene.HitWall(),
        "click" => GamePlayScene.Click(arg),
        _ => false,
    };
    if (!done) Console.WriteLine("nothing done: " + line);
    Console.WriteLine(GamePlayScene.Status());
}

static bool Do(Action action)
{
    action();
    return true;
}

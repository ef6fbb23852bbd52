// Starts the game: builds the scene and runs its frames on the lines of standard input, printing
// the log as it comes and a status line after each input line. The first argument, if any, is the
// random seed.
using System;
using System.Globalization;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
GameScene scene = GameScene.Build(args.Length > 0 ? int.Parse(args[0]) : 1);
Console.WriteLine(scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    try
    {
        if (scene.Run(line))
            Console.WriteLine(scene.Status());
    }
    catch (FormatException)
    {
        Console.WriteLine("Skipped, not N [name=value | name] ...: " + line);
    }
}

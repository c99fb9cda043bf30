// The short example that plays the Unity player's part: it loads the first scene, runs frames and
// reads typed commands, one a line, from standard input. After each command it prints the lines of
// the screen that changed; `screen` prints the whole screen. When it ends, whichever way, it tears the
// game down as Unity does on quit. No game logic lives here.
using System.Globalization;
using StandIn;

var culture = CultureInfo.InvariantCulture;
float Number(string text) => float.Parse(text, culture);

Driver.Start();
var shown = Driver.Screen();
Console.WriteLine(shown);

string line;
while (!Driver.QuitCalled && (line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    switch (words[0])
    {
        case "wait":
            Driver.Run(Number(words[1]));
            break;
        case "click":
            if (!Driver.Click(words[1]))
            {
                Console.WriteLine($"nothing to click at {words[1]}");
            }
            break;
        case "press":
            Driver.Press(Number(words[1]), Number(words[2]));
            break;
        case "move":
            Driver.Move(Number(words[1]), Number(words[2]));
            break;
        case "release":
            Driver.Release();
            break;
        case "set":
            Driver.Set(words[1], string.Join(' ', words.Skip(2)));
            break;
        case "collide":
            Driver.Collide(words[1], words[2]);
            break;
        case "place":
            Driver.Place(words[1], Number(words[2]), Number(words[3]));
            break;
        case "screen":
            shown = Driver.Screen();
            Console.WriteLine(shown);
            continue;
        case "quit":
            Driver.Quit();
            return;
        default:
            Console.WriteLine($"unknown command: {words[0]}");
            continue;
    }
    Driver.Frame();
    var now = Driver.Screen();
    var before = new HashSet<string>(shown.Split('\n'));
    foreach (var changed in now.Split('\n').Where(l => !before.Contains(l)))
    {
        Console.WriteLine(changed);
    }
    shown = now;
}
Driver.Quit();

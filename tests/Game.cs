// Drives the game through the stand-in's driver, as the player does, and reads what the screen shows.
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    // A new user: an empty save folder, then the start up to the city (splash, loading).
    public static void StartNew()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("tetris2048-").FullName);
        Restart();
    }

    // The same user starts the game again.
    public static void Restart()
    {
        // A battle left running by an earlier test is left the way Home leaves it; the process outlives the game here.
        BattleManager.getInstance()?.QuitGame();
        Driver.Start();
        Driver.Run(3);
    }

    public static string[] Windows => Driver.Screen().Split('\n')[0].Substring("windows: ".Length).Split(", ", StringSplitOptions.RemoveEmptyEntries);

    public static string Top => Windows.LastOrDefault();

    // What the screen shows at the node whose path ends with the given one; null when nothing shows there.
    public static string Shown(string path) => Driver.Screen().Split('\n').Skip(1).LastOrDefault(l => At(l, path));

    // Whether a screen line is about the node at that path ("(Clone)" left out of names).
    static bool At(string line, string path) => ("/" + line.Split(": ")[0].Replace("(Clone)", "")).EndsWith("/" + path);

    public static string Text(string path) => Value(path, "text=\"(.*?)\"");

    // The texts of every node at that path, for rows made from one view.
    public static string[] Texts(string path) => Driver.Screen().Split('\n').Where(l => At(l, path))
        .Select(l => Regex.Match(l, "text=\"(.*?)\"").Groups[1].Value).ToArray();

    public static string Sprite(string path) => Value(path, "sprite=(\\S+)");

    public static float Number(string path) => float.Parse(Value(path, "value=(\\S+)"), System.Globalization.CultureInfo.InvariantCulture);

    static string Value(string path, string pattern)
    {
        var line = Shown(path);
        Assert.True(line != null, $"nothing shows at {path}");
        var match = Regex.Match(line, pattern);
        return match.Success ? match.Groups[1].Value : null;
    }

    // Runs frames until the condition holds (for at most ten seconds of play), then one more.
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++) Driver.Frame();
        Driver.Frame();
    }

    public static void Click(string path, float wait = 0.5f)
    {
        Assert.True(Driver.Click(path), $"could not click {path}");
        Driver.Run(wait);
    }
}

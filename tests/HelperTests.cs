// The first commit's helpers, called as the game calls them.
using DG.Tweening;
using StandIn;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void TimeHelperConvertsTimestampsDaysAndTimeStrings()
    {
        var date = new DateTime(2024, 3, 5, 10, 0, 0, DateTimeKind.Local);
        // The timestamp is Unix seconds, and both the number and its string form convert back to
        // the same local time.
        long ts = TimeHelper.ConvertDateTimeToTimestamp(date);
        Assert.Equal(new DateTimeOffset(date).ToUnixTimeSeconds(), ts);
        Assert.Equal(date, TimeHelper.ConvertTimestampToDateTime(ts));
        Assert.Equal(date, TimeHelper.ConvertStringToDateTime(ts.ToString()));
        // One hour later is the same day; 86400 seconds later is the next.
        Assert.True(TimeHelper.CheckIsTheSameDay(ts, ts + 3600));
        Assert.False(TimeHelper.CheckIsTheSameDay(ts, ts + 86400));
        Assert.True(TimeHelper.CheckIsToday(TimeHelper.NowTimestamp));
        // Seconds left today always lie between 0 and a full day of 86400.
        Assert.InRange(TimeHelper.GetTodayTimeRemaining(), 0, 86400);

        long t = 90061; // 1 day 1 hour 1 minute 1 second
        // SS gives every second as one number.
        Assert.Equal("90061", TimeHelper.ConvertTimeToString(t, TimeFormat.SS));
        // With no hour field, minutes are not capped: 90061 / 60 = 1501 minutes and 1 second left.
        Assert.Equal("1501:01", TimeHelper.ConvertTimeToString(t, TimeFormat.MM_SS));
        // With no day field, hours run past 24: 90061 / 3600 = 25 hours, and the 61 seconds left
        // make 01:01.
        Assert.Equal("25:01:01", TimeHelper.ConvertTimeToString(t, TimeFormat.HH_MM_SS));
        Assert.Equal("25:01", TimeHelper.ConvertTimeToString(t, TimeFormat.HH_MM));
        // With a day field each part is two digits, and shorter formats below drop the smaller
        // fields.
        Assert.Equal("01:01:01:01", TimeHelper.ConvertTimeToString(t, TimeFormat.DD_HH_MM_SS));
        Assert.Equal("01:01:01", TimeHelper.ConvertTimeToString(t, TimeFormat.DD_HH_MM));
        Assert.Equal("01:01", TimeHelper.ConvertTimeToString(t, TimeFormat.DD_HH));
        Assert.Equal("01", TimeHelper.ConvertTimeToString(t, TimeFormat.DD));
        // 3725 s is 1 h 2 min 5 s; with these flags the zero day field is left out.
        Assert.Equal("01:02:05", TimeHelper.ConvertTimeToString(3725, TimeFormat.DD_HH_MM_SS, false, true, false));
        // The x3 counter of Page_Battle: no padding, a plain 0 at the end.
        Assert.Equal("7", TimeHelper.ConvertTimeToString(7, TimeFormat.SS, false, false, false));
        // Zero gives a plain 0.
        Assert.Equal("0", TimeHelper.ConvertTimeToString(0, TimeFormat.SS, false, false, false));
    }

    [Fact]
    public void MemoryHelperKeepsValuesListsConfigsAndKeys()
    {
        // The start runs first, so MemoryHelper works on the settings the start has written.
        Game.StartNew();
        MemoryHelper.SetValue("i", 3);
        MemoryHelper.SetValue("f", 1.5f);
        MemoryHelper.SetValue("s", "x");
        MemoryHelper.SetValue("b", true);
        MemoryHelper.SetValue("l", 5L);
        Assert.Equal((3, 1.5f, "x", true), (MemoryHelper.GetValue<int>("i"), MemoryHelper.GetValue<float>("f"),
            MemoryHelper.GetValue<string>("s"), MemoryHelper.GetValue<bool>("b")));
        // A long is not stored: the key does not exist afterwards.
        Assert.False(MemoryHelper.HasKey("l"));
        // A missing int key reads as 0.
        Assert.Equal(0, MemoryHelper.GetValue<int>("none"));

        MemoryHelper.AddOpenedAnnouncement(new List<string> { "a", "b" });
        MemoryHelper.AddOpenedAnnouncement(new List<string> { "b", "c" });
        MemoryHelper.RemoveOpenedAnnouncement(new List<string> { "b" });
        // Adding joins the lists without repeating "b", and removing "b" leaves "a" and "c" in the
        // order they were added.
        Assert.Equal(new[] { "a", "c" }, MemoryHelper.GetAllOpenedAnnouncement());
        MemoryHelper.AddAwardId(new List<string> { "7", "8" });
        MemoryHelper.RemoveAwardId(new List<string> { "7" });
        // Award ids come back as one string; after removing "7" only "8" is left.
        Assert.Equal("8", MemoryHelper.GetAwardIdList());
        // With no popup announcements added, the list reads as null.
        Assert.Null(MemoryHelper.GetAllPopupAnnouncement());

        MemoryHelper.SetAudioConfig("sfx_click", 0.25f);
        MemoryHelper.SetAudioConfig("sfx_defeat", 2f);
        MemoryHelper.ResetAudioConfigs();
        // After ResetAudioConfigs the table still holds both values just set, including 2, which
        // is above 1.
        Assert.Equal(new Dictionary<string, float> { ["sfx_click"] = 0.25f, ["sfx_defeat"] = 2f }, MemoryHelper.AudioConfigs);

        MemoryHelper.SetSkipTimesInfo(1);
        MemoryHelper.SetSkipTimesInfo(1);
        MemoryHelper.SetSkipTimesInfo(4);
        // Each call counts one more for its id: 1 twice gives 2, 4 once gives 1.
        Assert.Equal(new Dictionary<int, int> { [1] = 2, [4] = 1 }, MemoryHelper.GetSkipTimesInfo());
        MemoryHelper.ClearSkipTimesInfo();
        Assert.Empty(MemoryHelper.GetSkipTimesInfo());

        // A new day (no exit time yet) clears the day's records; the same day keeps them.
        MemoryHelper.AddPopupAnnouncement(new List<string> { "p" });
        MemoryHelper.SetDailySignOpen(true);
        MemoryHelper.AddEnterBattleTimes();
        // With no exit time stored the check takes it as a new day, so the popups, the sign flag
        // and the battle count read null, false and 0.
        MemoryHelper.DoAnotherDayCheck();
        Assert.Equal((null, false, 0), (MemoryHelper.GetAllPopupAnnouncement(), MemoryHelper.GetDailySignOpen(), MemoryHelper.GetEnterBattleTimes()));
        MemoryHelper.SetGameExitTime();
        MemoryHelper.SetDailySignOpen(true);
        // With an exit time from today the check keeps the sign flag, and today counts as played.
        MemoryHelper.DoAnotherDayCheck();
        Assert.True(MemoryHelper.GetDailySignOpen() && MemoryHelper.CheckHasPlayGameToday());
        MemoryHelper.SetDailySignTimestamp("123");
        MemoryHelper.SetDailySignContinueDays(3);
        MemoryHelper.DeleteAllDailySignInfo();
        // Deleting the sign info brings timestamp, days and flag back to 0, 0 and false.
        Assert.Equal((0L, 0, false), (MemoryHelper.GetDailySignTimestamp(), MemoryHelper.GetDailySignContinueDays(), MemoryHelper.GetDailySignOpen()));

        // AdCoolTime of the global table is 30 s.
        MemoryHelper.SetAdCoolTime();
        // The rest time starts at the 30 s cool time; the range allows for time passing before it
        // is read.
        Assert.InRange(MemoryHelper.GetAdCoolRestTime(), 28, 30);

        MemoryHelper.SetBuilding50Archieve("{}");
        MemoryHelper.SetAutoSettings("{}");
        // Storing any string, here "{}", makes the archive and the settings count as existing.
        Assert.True(MemoryHelper.ExistBuilding50Archieve() && MemoryHelper.ExistAutoSettings());
        MemoryHelper.DeleteBuilding50Archieve();
        Assert.False(MemoryHelper.ExistBuilding50Archieve());
        Assert.True(MemoryHelper.GetMusicState()); // InitSettings at the start
        MemoryHelper.DeleteAll();
        // DeleteAll also removes keys the start wrote, such as MusicState.
        Assert.False(MemoryHelper.ExistAutoSettings() || MemoryHelper.HasKey("MusicState"));
    }

    [Fact]
    public void FileHelperWritesAndReadsPlainEncryptedAsyncAndProtobuf()
    {
        Game.StartNew();
        // The file goes in the persistent data folder, which StartNew pointed at a new temporary
        // folder.
        string path = Path.Combine(Application.persistentDataPath, "f.dat");
        FileHelper.WriteStringToFile(path, "a longer text, 你好");
        FileHelper.WriteStringToFile(path, "short");
        // The shorter second write replaces the whole file, leaving nothing of the longer text.
        Assert.Equal("short", FileHelper.ReadStringFromFile(path));
        Assert.Equal("short", FileHelper.ReadStringFromFileRuntime("file://" + path));
        // A missing file reads as null.
        Assert.Null(FileHelper.ReadStringFromFile(path + ".none"));

        FileHelper.WriteStringToFile(path, "secret 你好", true);
        // With encryption on, the plain text does not appear in the file, and reading with the
        // flag set gives it back.
        Assert.DoesNotContain("secret", File.ReadAllText(path));
        Assert.Equal("secret 你好", FileHelper.ReadStringFromFile(path, true));
        // The bytes reader decrypts to the UTF-8 bytes of the original text.
        Assert.Equal("secret 你好", System.Text.Encoding.UTF8.GetString(FileHelper.ReadBytesFromFileRuntime(path, true)));

        bool written = false;
        // The write finishes on its own and calls back; the loop waits at most 100 × 10 ms = 1 s.
        FileHelper.WriteStringToFileAsync(path, "later", () => written = true, true);
        for (int i = 0; i < 100 && !written; i++) Thread.Sleep(10);
        Assert.True(written);
        Assert.Equal("later", FileHelper.ReadStringFromFile(path, true));

        Assert.Equal("https://example.com/games", FileHelper.ReadGameConfig("HomePageUrl"));
        // A key missing from the game config reads as null.
        Assert.Null(FileHelper.ReadGameConfig("NoSuchKey"));

        var user = new UserData { UserId = "u1", UserName = "n", AdsCount = 4 };
        user.BuildingDatas[20] = 12;
        FileHelper.WritePbToFile(user, path, true);
        var back = FileHelper.ReadPbFromFile<UserData>(path, true);
        // A protobuf round trip with encryption keeps plain fields and a map entry alike.
        Assert.Equal(("u1", "n", 4, 12), (back.UserId, back.UserName, back.AdsCount, back.BuildingDatas[20]));
        written = false;
        FileHelper.WritePbToFileAsync(new UserData { UserId = "u2", UserName = "m" }, path, () => written = true, false);
        for (int i = 0; i < 100 && !written; i++) Thread.Sleep(10);
        Assert.Equal("u2", FileHelper.ReadPbFromFileRuntime<UserData>("file://" + path, false).UserId);
    }

    [Fact]
    public void JsonConfigStopwatchAndCalculators()
    {
        Game.StartNew();
        var json = JsonHelper.SerializeObject(new BattleSettings { });
        Assert.IsType<BattleSettings>(JsonHelper.DeserializeObject<BattleSettings>(json));
        Assert.IsType<BattleSettings>(JsonHelper.DeserializeObject(json, typeof(BattleSettings)));
        // An empty string and null both deserialize to null.
        Assert.Null(JsonHelper.DeserializeObject<BattleSettings>(""));
        Assert.Null(JsonHelper.DeserializeObject(null, typeof(BattleSettings)));

        Assert.Equal("30", ConfigUtil.ConfigGlobalData["AdCoolTime"].Value);
        Assert.Null(ConfigUtil.ConfigGlobalData["NoSuchKey"]);
        // A missing global key gives null and logs an error naming the key.
        Assert.Contains(Driver.Errors, e => e.Contains("ConfigGlobalconfig is null, ID = NoSuchKey"));

        StopwatchHelper.StartStopwatch("w");
        Thread.Sleep(30);
        StopwatchHelper.StartStopwatch("w");
        // The second start on the same name does not reset the watch, so stopping measures from
        // the first start, at least the 30 ms slept.
        Assert.InRange(StopwatchHelper.StopStopwatch("w"), 25, 5000);
        // The first stop removes the watch, so stopping it again gives 0.
        Assert.Equal(0, StopwatchHelper.StopStopwatch("w"));

        CalculatorBase[] calculators = { new PlusCalculator(3), new SubtractCalculator(3), new MultiplyCalculator(4), new DivideCalculator(4), new PowCalculator(2) };
        // From 5: 5 + 3 = 8, 5 − 3 = 2, 5 × 4 = 20, 5 / 4 = 1.25 and 5² = 25.
        Assert.Equal(new[] { 8d, 2, 20, 1.25, 25 }, calculators.Select(c => c.Calculate(5)));
        // Each reverse undoes its calculation back to 5, within nine decimal places.
        Assert.All(calculators, c => Assert.Equal(5, c.ReverseCalculate(c.Calculate(5)), 9));
    }

    [Fact]
    public void TextColorHelperTablesAndRichText()
    {
        Assert.Equal(new Color32(150, 150, 150, 255), TextColorHelper.GetColorByIndex(2));
        Assert.Equal(new Color32(255, 215, 0, 255), TextColorHelper.GetColorByIndex(22));
        // Index 23 and index 100 both give white.
        Assert.Equal(new Color32(255, 255, 255, 255), TextColorHelper.GetColorByIndex(23));
        Assert.Equal(new Color32(255, 255, 255, 255), TextColorHelper.GetColorByIndex(100));
        Assert.Equal(new Color32(136, 135, 137, 255), TextColorHelper.GetColorByIndex(111));
        Assert.Equal(new Color32(134, 139, 182, 255), TextColorHelper.GetColorByIndex(121));
        Assert.Equal(new Color32(255, 251, 238, 255), TextColorHelper.GetColorByIndex(150));
        Assert.Equal(new Color32(59, 174, 255, 255), TextColorHelper.GetColorByQuality(3));
        // The quality string has lower-case RGB hex followed by "FF" for alpha, with no "#".
        Assert.Equal("3baeffFF", TextColorHelper.GetColorStringByQuality(3));
        // Index 2 is (150, 150, 150), written in the tag as upper-case #969696FF.
        Assert.Equal("<color=#969696FF>a</color>", TextColorHelper.GetHtmlColorStringByIndex(2, "a"));
        // Empty text gives an empty string, with no tags.
        Assert.Equal("", TextColorHelper.GetHtmlColorStringByIndex(2, ""));
        Assert.Equal("<color=#FF0000FF>a</color>", TextColorHelper.GetColorRichText("a", Color.red));
        // A colour given as a string goes into the tag as it stands.
        Assert.Equal("<color=#12345678>a</color>", TextColorHelper.GetColorRichText("a", "12345678"));
        Assert.Equal("3BAEFFFF", TextColorHelper.GetHtmlColorString(new Color32(59, 174, 255, 255)));
    }

    [Fact]
    public void BezierPointAndMoveAlongARandomCurve()
    {
        // A quadratic Bezier at t = 0.5 weights the points 0.25, 0.5 and 0.25: x = 0 + 5 + 2.5 =
        // 7.5 and y = 0 + 0 + 2.5 = 2.5.
        Assert.Equal(new Vector3(7.5f, 2.5f, 0), BezierHelper.GetBezierPoint(0.5f, new List<Vector3> { new(0, 0, 0), new(10, 0, 0), new(10, 10, 0) }));
        Game.StartNew();
        var marks = new[] { new Vector3(0, 0, 0), new Vector3(4, 4, 0) }.Select(p => { var t = new GameObject("m").transform; t.position = p; return t; }).ToList();
        // With two points the curve is a straight line, so t = 0.25 of the way from (0,0) to (4,4)
        // is (1,1).
        Assert.Equal(new Vector3(1, 1, 0), BezierHelper.GetBezierPoint(0.25f, marks));

        var target = new GameObject("target").transform;
        bool done = false;
        var points = BezierHelper.RandomBezier(target, Vector3.zero, new Vector3(900, 100, 0), 1f, 2, Ease.Linear, () => done = true, 50f);
        // Two control points split the run from 0 to 900 into thirds, at x 300 and 600; y is a
        // third and two thirds of 100, moved by up to 50 either way, and z stays within ±50.
        Assert.Equal(new[] { 300f, 600f }, points.Select(p => p.x));
        Assert.InRange(points[0].y, 33.3f - 50, 33.4f + 50);
        Assert.InRange(points[1].y, 66.6f - 50, 66.7f + 50);
        Assert.All(points, p => Assert.InRange(p.z, -50, 50));
        Driver.Run(0.5f);
        var path = new List<Vector3> { Vector3.zero, points[0], points[1], new Vector3(900, 100, 0) };
        // Half of the one-second move with linear easing puts the target between the curve's
        // points at t = 0.45 and 0.55.
        Assert.InRange(target.position.x, BezierHelper.GetBezierPoint(0.45f, path).x, BezierHelper.GetBezierPoint(0.55f, path).x);
        Assert.False(done);
        Driver.Run(0.6f);
        Assert.True(done);
        // By 1.1 s the move is over, the callback has run and the target stands at the end point.
        Assert.Equal(new Vector3(900, 100, 0), target.position);
    }
}

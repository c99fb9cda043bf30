using StandIn;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsSplashThenLoadingThenCity()
    {
        // A new temp subdirectory means no earlier save exists, and the Txt_MaxScore text and the
        // open sound icons checked below depend on that.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("tetris2048-").FullName);
        Driver.Start();
        // Run times add up: the splash is on top at 0.5 s, the loading slider is shown at 1.5 s,
        // and at 3 s the city page is on top and the slider is gone.
        Driver.Run(0.5f);
        Assert.Equal("Page_splash", Game.Top);
        Driver.Run(1f);
        Assert.NotNull(Game.Shown("Permanent_Loading/Sld_Progress"));
        Driver.Run(1.5f);
        Assert.Equal("Page_City", Game.Top);
        Assert.Null(Game.Shown("Permanent_Loading/Sld_Progress"));
        Assert.Equal("暂无最高分", Game.Text("Txt_MaxScore"));
        Assert.Equal("挂机模式", Game.Text("Txt_Auto"));
        Assert.Equal("btn_music_open", Game.Sprite("Btn_Music"));
        Assert.Equal("btn_effectmusic_open", Game.Sprite("Btn_EffectMusic"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void CityButtonsOpenTheirPagesAndBackReturns()
    {
        Game.StartNew();
        Game.Click("Btn_Building");
        Assert.Equal("Page_Building", Game.Top);
        Assert.Equal(new[] { "20块模式", "50块模式", "200块模式", "1000块模式" },
            Game.Texts("Sol_BuildingItems/Txt_Type"));
        Assert.All(Game.Texts("Sol_BuildingItems/Txt_Best"), best => Assert.Equal("best: 0 m", best));
        Game.Click("Page_Building/SafePanel/TopLeft/Btn_Back");
        Assert.Equal("Page_City", Game.Top);

        Game.Click("Btn_Auto");
        Assert.Equal("Page_Auto", Game.Top);
        Assert.Equal("50", Game.Text("Txt_Value_1"));
        Assert.Equal("0", Game.Text("Page_Auto/SafePanel/Top/Image/Txt_Best"));
        Game.Click("Page_Auto/SafePanel/Top/TopLeft/Btn_Back");
        Assert.Equal("Page_City", Game.Top);

        Game.Click("Btn_FunnyBtns");
        Assert.Equal("Page_FunnyBtns", Game.Top);
        Assert.Equal("您已经支持我们0次了！", Game.Text("Txt_AdsCount"));
    }

    [Fact]
    public void SoundButtonsSwapIconsAndKeepThemAfterARestart()
    {
        Game.StartNew();
        Game.Click("Btn_Music");
        Game.Click("Btn_EffectMusic");
        Assert.Equal("btn_music_close", Game.Sprite("Btn_Music"));
        Assert.Equal("btn_effectmusic_close", Game.Sprite("Btn_EffectMusic"));
        // Both close icons survive the restart and bgm_game never plays, so the toggles are stored
        // and the music stays off after reloading.
        Game.Restart();
        Assert.Equal("btn_music_close", Game.Sprite("Btn_Music"));
        Assert.Equal("btn_effectmusic_close", Game.Sprite("Btn_EffectMusic"));
        Assert.DoesNotContain("bgm_game", Driver.PlayedSounds);
    }
}

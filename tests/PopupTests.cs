/*
 * Tests the egg and setting popups end to end. Each test opens a popup through Program.open, then
 * drives the player loop with "click X Y" and "wait S" commands through run. It checks coins,
 * GameConfig and playerprefs.txt, and reads the printed lines: screen() takes the last printed
 * screen, and tap and names pick from it. The constructor resets every shared static the tests
 * change, and Dispose destroys the GameObject, so each test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The handlers are singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens a popup as the start does, then taps and waits through the stand-in's loop and
// reads what it printed.
public class PopupTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this holds only that test's output.
    /// </summary>
    private StringWriter _output = new StringWriter();

    public PopupTests()
    {
        // Routes the stubs' prints, such as AudioSource.Play, plugin calls and OpenURL, into
        // _output.
        Console.SetOut(_output);
        // These statics outlive a test, and several tests change them, so each is reset here.
        GameConfig.GameServerID = GameConfig.ServerID.SERVER_OFFLINE;
        GameConfig.GameBuildTarget = GameConfig.BuildTarget.STANDARD;
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.none;
        GameConfig.androidPayMethod = ItemMallManager.AndroidPayMethod.none;
        GameConfig.OnlineMode = false;
        GameConfig.ENABLE_UMENG = false;
        GameConfig.EnableBackgroundMusic = true;
        GameConfig.EnableSoundEffect = true;
        // One test writes into this array element, which a new array would not undo.
        GameConfig.DiscussLink[0] = null;
        // Only the in-memory count; playerprefs.txt changes when a draw saves it.
        Inventory.mainInstance.goldcoin = 100;
    }

    public void Dispose()
    {
        // The GameObject holds every component Program.open added, so the next test's open builds
        // new ones, and their Awake resets the Instances.
        UnityEngine.Object.Destroy(GUIMain.Instance.gameObject);
    }

    // Runs the commands and returns what they printed.
    private string run(string commands)
    {
        int start = _output.ToString().Length;
        Host.run(new StringReader(commands));
        // Starting at the length before the run returns only what this run printed.
        return _output.ToString().Substring(start);
    }

    private List<string> screen()
    {
        string output = _output.ToString();
        // The last "-- screen" header; the list is the lines after that header line, with empty
        // ones dropped, so a screen with nothing drawn gives an empty list.
        int start = output.LastIndexOf("-- screen");
        return output.Substring(output.IndexOf('\n', start) + 1).Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    // Taps the middle of the button or texture of that name on the screen.
    private string tap(string name)
    {
        // Screen lines read "kind x y w h name". Matching " name" at the end keeps btnOpenBGMusic
        // from matching btnOpenBGMusicSelected.
        string[] words = screen().First(line => line.EndsWith(" " + name)).Split(' ');
        // For "button 240 300 140 60 btnDraw", the tap goes to 240 + 70 = 310 and 300 + 30 = 330.
        float x = float.Parse(words[1]) + float.Parse(words[3]) / 2;
        float y = float.Parse(words[2]) + float.Parse(words[4]) / 2;
        return run("click " + x + " " + y);
    }

    private string[] names(string kind)
    {
        // At most six parts, so a label's text keeps its spaces in [5].
        return screen().Where(line => line.StartsWith(kind + " ")).Select(line => line.Split(' ', 6)[5]).ToArray();
    }

    private string drawThree()
    {
        Program.open(new[] { "egg" });
        // The two-second wait lets the three cards finish revealing, as the next test traces.
        return tap("btnDraw") + run("wait 2");
    }

    [Fact]
    public void eggOpenFreezesAndShowsDrawAndBackOverTheFullScreen()
    {
        Program.open(new[] { "egg" });
        Assert.True(GUIMain.Instance._freezeGUI);
        Assert.Equal(new[] { "texture 0 0 800 480 bg", "button 240 300 140 60 btnDraw", "button 420 300 140 60 btnBack" }, screen());
    }

    [Fact]
    public void eggDrawTakesTheCoinsAndRevealsThreeCardsOneByOne()
    {
        GameConfig.ENABLE_UMENG = true;
        Program.open(new[] { "egg" });
        Assert.Contains("AudioSource.Play startSlotMachine", tap("btnDraw"));
        // 100 - 88 = 12, and it is saved at once.
        Assert.Equal(12, Inventory.mainInstance.goldcoin);
        Assert.Contains("goldcoin=12", File.ReadAllText("playerprefs.txt"));
        // Right after the tap, three icon placeholders show and no label yet.
        Assert.Equal(3, names("texture").Count(name => name == "icon"));
        Assert.Empty(names("label"));

        run("wait 0.3");
        Assert.Equal(5, names("texture").Length);
        string output = run("wait 2");
        Assert.Contains("AudioSource.Play stopSlotMachine", output);
        Assert.Contains("Umeng.GA.Use itemmallBoxGroup 1 88", _output.ToString());
        // The cards are 62 by 62 textures at x 209, 369 and 529, 160 apart, and the label names
        // the first card.
        List<string> cards = screen().Where(line => line.StartsWith("texture") && line.Contains(" 62 62 ")).ToList();
        Assert.Equal(new[] { "209", "369", "529" }, cards.Select(line => line.Split(' ')[1]));
        Assert.Equal(cards[0].Split(' ')[5] + " joins your team! Tap a card to see it.", names("label").Single());
    }

    [Fact]
    public void eggDrawWhosePoolFailsToLoadGivesTheCoinsBackAndBackStillWorks()
    {
        string pool = Path.Combine(AppContext.BaseDirectory, "Data", "eggpool.txt");
        // With the pool file gone, the load reports failure; the test expects the 88 coins back
        // and restores the file in finally so other tests find it.
        File.Move(pool, pool + ".off");
        try
        {
            Program.open(new[] { "egg" });
            tap("btnDraw");
            Assert.Equal(100, Inventory.mainInstance.goldcoin);
            tap("btnBack");
            Assert.False(GUIMain.Instance._freezeGUI);
        }
        finally
        {
            File.Move(pool + ".off", pool);
        }
    }

    [Fact]
    public void eggDrawWithTooFewCoinsTakesNoneAndTellsWhatIsMissing()
    {
        // 50 is short of 88 by 38, which the label must state.
        Inventory.mainInstance.goldcoin = 50;
        Program.open(new[] { "egg" });
        string output = tap("btnDraw");
        Assert.Equal(50, Inventory.mainInstance.goldcoin);
        Assert.DoesNotContain("startSlotMachine", output);
        Assert.Equal(new[] { "You need 38 more gold coins." }, names("label"));
        Assert.Contains("button 240 300 140 60 btnDraw", screen());
    }

    [Fact]
    public void eggTapOnARevealedCardShowsItUntilTheNextTap()
    {
        drawThree();
        string card = screen().First(line => line.StartsWith("texture 209 173 62 62 ")).Split(' ')[5];
        // The first card spans x 209 to 271 and y 173 to 235, so (240, 200) falls inside it.
        run("click 240 200");
        // The tapped card shows enlarged, 64 by 64 with its name, and the background is hidden.
        Assert.Contains("texture 368 160 64 64 " + card, screen());
        Assert.Contains("label 250 250 300 40 " + card, screen());
        Assert.DoesNotContain("bg", names("texture"));

        // A tap off the card brings the background back and drops the enlarged card's label.
        run("click 10 10");
        Assert.Contains("bg", names("texture"));
        Assert.DoesNotContain("label 250 250 300 40 " + card, screen());
    }

    [Fact]
    public void eggDrawAgainAfterADraw()
    {
        // Two draws: 200 - 88 - 88 = 24.
        Inventory.mainInstance.goldcoin = 200;
        drawThree();
        Assert.Contains("AudioSource.Play startSlotMachine", tap("btnDraw") + run("wait 2"));
        Assert.Equal(24, Inventory.mainInstance.goldcoin);
        Assert.Single(names("label"));
    }

    [Fact]
    public void eggBackClosesThePopupAndUnfreezes()
    {
        drawThree();
        tap("btnBack");
        Assert.False(GUIMain.Instance._freezeGUI);
        Assert.Empty(screen());
    }

    [Theory]
    [InlineData("ALL", "btnHelp btnAbout btnMoreGame btnLeaveGame btnReport btnOfficialSite")]
    [InlineData("NORMAL", "btnHelp btnAbout btnMoreGame btnLeaveGame")]
    [InlineData("SOUND_ONLY", "")]
    [InlineData("IOS", "btnHelp btnAbout btnReport btnOfficialSite")]
    [InlineData("OFFLINE", "btnHelp btnAbout btnMoreGame btnLeaveGame btnOfficialSite")]
    public void settingOpensTheModesGroupWithTheSavedToggles(string mode, string buttons)
    {
        // With music off, the expected row shows btnOpenBGMusic selected and btnCloseBGMusic
        // plain; sound effects are on, so btnCloseSoundEffect is selected.
        GameConfig.EnableBackgroundMusic = false;
        Program.open(new[] { "setting", mode });
        string[] expected = { "btnBack", "btnOpenBGMusicSelected", "btnCloseBGMusic", "btnOpenSoundEffect", "btnCloseSoundEffectSelected" };
        // Each mode's extra buttons come between the toggles and the background button btnBG;
        // SOUND_ONLY adds none.
        expected = expected.Concat(buttons.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Append("btnBG").ToArray();
        Assert.Equal(expected, names("button"));
        // Opening the popup writes both toggle states to prefs.
        string prefs = File.ReadAllText("playerprefs.txt");
        Assert.Contains("BGMusic=0", prefs);
        Assert.Contains("SoundEffect=1", prefs);
    }

    [Fact]
    public void settingMusicOffAndOn()
    {
        Program.open(new[] { "setting", "ALL" });
        // Tapping the selected close button stops the music, saves 0 and swaps the two textures.
        Assert.Contains("AudioSource.Stop mainMusic", tap("btnCloseBGMusicSelected"));
        Assert.False(GameConfig.EnableBackgroundMusic);
        Assert.Contains("BGMusic=0", File.ReadAllText("playerprefs.txt"));
        Assert.Equal("btnOpenBGMusicSelected btnCloseBGMusic", string.Join(" ", names("button").Skip(1).Take(2)));

        // Tapping the close button again, now plain, changes nothing.
        Assert.DoesNotContain("mainMusic", tap("btnCloseBGMusic"));
        Assert.Equal("btnOpenBGMusicSelected btnCloseBGMusic", string.Join(" ", names("button").Skip(1).Take(2)));

        Assert.Contains("AudioSource.Play mainMusic", tap("btnOpenBGMusicSelected"));
        Assert.True(GameConfig.EnableBackgroundMusic);
        Assert.Contains("BGMusic=1", File.ReadAllText("playerprefs.txt"));
        tap("btnOpenBGMusic");
        Assert.Equal("btnOpenBGMusic btnCloseBGMusicSelected", string.Join(" ", names("button").Skip(1).Take(2)));
    }

    [Fact]
    public void settingSoundEffectsOffSilencesTheEggDraw()
    {
        Program.open(new[] { "setting", "ALL" });
        tap("btnCloseSoundEffectSelected");
        Assert.False(GameConfig.EnableSoundEffect);
        Assert.Contains("SoundEffect=0", File.ReadAllText("playerprefs.txt"));
        Assert.Equal("btnOpenSoundEffectSelected btnCloseSoundEffect", string.Join(" ", names("button").Skip(3).Take(2)));
        tap("btnBack");

        // Opened directly, after the settings popup was closed; the short wait draws a screen to
        // tap on.
        GUIPopupEggListTeamStateHandler.Instance.display();
        run("wait 0.1");
        // With sound effects off, the draw plays neither slot-machine sound.
        Assert.DoesNotContain("SlotMachine", tap("btnDraw") + run("wait 2"));
    }

    // Taps the button, checks the text popup it opened, and closes that with OK.
    private void assertTextPopup(string button, string text)
    {
        tap(button);
        Assert.Equal(new[] { text }, names("label"));
        tap("OK");
        Assert.Empty(names("label"));
    }

    [Fact]
    public void settingHelpPicksItsTargetByPayMethodAndServer()
    {
        Program.open(new[] { "setting", "ALL" });
        // With no board link for the offline server, help shows a text popup.
        tap("btnHelp");
        Assert.Equal(new[] { "How to play:\\nTap Draw to spend 88 gold coins on a team of three supporters." }, names("label"));
        // While that popup shows, GUIMain blocks input to the layout, so btnBack does nothing and
        // the GUI stays frozen.
        tap("btnBack");
        Assert.True(GUIMain.Instance._freezeGUI);
        tap("OK");

        // Once the server's entry has a link, help opens it instead; a server change or an Android
        // pay method changes the target.
        GameConfig.DiscussLink[0] = "http://localhost/board";
        Assert.Contains("Application.OpenURL http://localhost/board", tap("btnHelp"));
        GameConfig.GameServerID = GameConfig.ServerID.SERVER_ZALROVIK_APPSTORE;
        Assert.Contains("Application.OpenURL http://ws.zalrovik.com", tap("btnHelp"));
        GameConfig.androidPayMethod = ItemMallManager.AndroidPayMethod.PAY_360;
        Assert.Contains("Application.OpenURL http://bbs.360safe.com/thread-1432001-1-1.html", tap("btnHelp"));
    }

    [Fact]
    public void settingAboutTextsFollowBuildTargetAndPayMethod()
    {
        Program.open(new[] { "setting", "ALL" });
        // A newline in a label prints as a literal \n in the stub.
        assertTextPopup("btnAbout", "A game of supporter cards, version 1.0.\\nThank you for playing.");
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.EGAMEPAY;
        assertTextPopup("btnAbout", "A game of supporter cards, version 1.0.\\nPayments are made through the carrier's billing service.");
        GameConfig.GameBuildTarget = GameConfig.BuildTarget.LU_BU_ZHUAN;
        assertTextPopup("btnAbout", "A game of supporter cards, special edition, version 1.0.\\nPayments are made through the carrier's billing service.");
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.none;
        assertTextPopup("btnAbout", "A game of supporter cards, special edition, version 1.0.");
    }

    [Fact]
    public void settingMoreGamesReportAndOfficialSiteFollowGameConfig()
    {
        Program.open(new[] { "setting", "ALL" });
        assertTextPopup("btnMoreGame", "More games are coming soon.");
        assertTextPopup("btnReport", "To report a problem, write to us from the game's page in your app store.");
        assertTextPopup("btnOfficialSite", "Version Code: \\nV1.0a");
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.EGAMEPAY;
        Assert.Contains("EGamePayPlugin.moreGame", tap("btnMoreGame"));
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.CMPAY;
        Assert.Contains("UnityCMPlugin.viewMoreGame", tap("btnMoreGame"));
        GameConfig.GameServerID = GameConfig.ServerID.SERVER_ZALROVIK;
        Assert.Contains("Application.OpenURL mailto:cs@zalrovik.com", tap("btnReport"));
        Assert.Contains("Application.OpenURL http://ws.zalrovik.com", tap("btnOfficialSite"));
    }

    [Fact]
    public void settingLeaveGameExitsThroughThePluginOfflineElseAsks()
    {
        Program.open(new[] { "setting", "ALL" });
        // With both pay methods set, the Android one's exit is the one expected.
        GameConfig.androidPayMethod = ItemMallManager.AndroidPayMethod.PAY_CM;
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.EGAMEPAY;
        Assert.Contains("UnityCMPlugin.exitGame", tap("btnLeaveGame"));
        GameConfig.androidPayMethod = ItemMallManager.AndroidPayMethod.none;
        Assert.Contains("EGamePayPlugin.exitGame", tap("btnLeaveGame"));

        // Online, leaving asks first with OK and CANCEL, and CANCEL neither quits nor unfreezes.
        GameConfig.OnlineMode = true;
        GameConfig.ngsPayMethod = GameConfig.NGSPayMethod.CMPAY;
        string output = tap("btnLeaveGame");
        Assert.DoesNotContain("exitGame", output);
        Assert.Equal(new[] { "Leave the game?" }, names("label"));
        Assert.Equal(new[] { "OK", "CANCEL" }, names("button").TakeLast(2));
        Assert.DoesNotContain("Quit", tap("CANCEL"));
        Assert.Empty(names("label"));
        Assert.True(GUIMain.Instance._freezeGUI);
    }

    [Fact]
    public void settingBackAndABackgroundTapClose()
    {
        Program.open(new[] { "setting", "NORMAL" });
        tap("btnBack");
        Assert.False(GUIMain.Instance._freezeGUI);
        Assert.Empty(screen());

        GUIPopupSettingStateHandler.Instance.display(GUIPopupSettingStateHandler.Mode.NORMAL);
        // (10, 10) hits the background button btnBG, which closes the popup like btnBack.
        run("click 10 10");
        Assert.False(GUIMain.Instance._freezeGUI);
        Assert.Empty(screen());
    }
}

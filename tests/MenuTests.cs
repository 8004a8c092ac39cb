/*
 * Drives the menus of a booted TestGame by clicking visible labels and images and pressing keys.
 * Each step is checked against the screen text, the captured output and SaveManager or PlayerPrefs
 * state. The play screen's buttons cycle through options, and each label shows the current value.
 * One test boots a second TestGame on the same DataPath to check that settings survive a restart.
 * ClickImage finds an image by both sprite and colour, which Click alone cannot do.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Ice;
using Trollpants.CloudOnce;
using UnityEngine;
using Xunit;

/// <summary>The menu jobs: main menu, play screen, settings, help, achievements, mute, about, exit, back keys.</summary>
public class MenuTests
{
    [Fact]
    public void PlayStartsTheGameWithTheChosenOptionsAfterHelpAndAd()
    {
        using var game = new TestGame();
        game.Boot().Click("START");
        // Picks the station colour whose image is drawn in FFA500FF. The Orange assert at the end
        // confirms the choice.
        ClickImage(game, "StationSquare", "FFA500FF");
        // The NORMAL world size is locked, so the click shows [NOT AVAILABLE] and LATER returns
        // with the size unchanged.
        Assert.Contains("[NOT AVAILABLE]", game.Click("WORLD SIZE: NORMAL"));
        Assert.Contains("\"WORLD SIZE: NORMAL\"", game.Click("LATER"));
        // The difficulty label shows the current value, so clicking NORMAL then EASY moves it on
        // to HARD. One MODE click turns SIMPLE into ADVANCED.
        game.Click("DIFFICULTY: NORMAL");
        game.Click("DIFFICULTY: EASY");
        game.Click("MODE: SIMPLE");
        var screen = game.Screen();
        Assert.Contains("\"DIFFICULTY: HARD\"", screen);
        Assert.Contains("\"MODE: ADVANCED\"", screen);

        // Help has not been shown yet, so PLAY! first runs the four help pages. The second page's
        // ships image takes the chosen colour.
        Assert.Contains("DRAG TO MOVE CAMERA", game.Click("PLAY!"));
        game.Click("NEXT");
        Assert.Contains("image HelpShipsSprite at 640,540 size 600,600 color FFA500FF", game.Screen());
        game.Click("NEXT");
        game.Click("NEXT");
        Assert.Contains("\"LOADING...\"", game.Click("GOT IT!"));
        // Ten seconds covers the loading. The HUD's rich text then carries the chosen colour.
        var hud = game.Run("wait 10", "screen");
        Assert.Contains("<color=#ffa500", hud);
        Assert.Contains("text \"<<\"", hud);
        Assert.DoesNotContain("image Tunnel", hud);   // no controller, no crosshair

        Assert.True(IceCore.SaveManager.HelpShown);
        // No "Showing AD" line appears, and first_ad reads 0 afterwards, yet ShowDefaultAd() is
        // still called.
        Assert.DoesNotContain("Showing AD", game.Output);
        Assert.Equal(0, PlayerPrefs.GetInt("first_ad", 1));
        Assert.Contains("ShowDefaultAd()", game.Output);
        Assert.True(IceCore.Game.FirstPlay);
        Assert.Equal(XnaColors.Orange, IceCore.Game.PlayerColor);
        Assert.Equal(DifficultyMode.Hard, IceCore.Game.DifficultyMode);
        Assert.Equal(ControlMode.Advanced, IceCore.Game.ControlMode);
        // The world stays Tiny because the NORMAL choice was refused.
        Assert.Equal(WorldSize.Tiny, IceCore.Game.WorldSize);
    }

    [Fact]
    public void PlayScreenGoesBackWithEscapeAndTheBackButton()
    {
        using var game = new TestGame();
        game.Boot().Click("START");
        Assert.Contains("\"START\"", game.Key("Escape"));
        game.Click("START");
        Assert.Contains("\"START\"", game.Click("<<"));
    }

    [Fact]
    public void SettingsAreKeptAfterARestart()
    {
        string data;
        using (var game = new TestGame())
        {
            data = game.DataPath;
            game.Boot().Click("SETTINGS");
            Assert.Contains("\"START\"", game.Key("Escape"));
            game.Click("SETTINGS");
            // The [?] help in settings closes by OK or by Escape, and both return to settings
            // rather than the menu.
            Assert.Contains("INCREASES PERFORMANCE", game.Click("[?]"));
            Assert.Contains("\"SOUND: ON\"", game.Click("OK"));
            game.Click("[?]");
            Assert.Contains("\"SOUND: ON\"", game.Key("Escape"));
            // Each toggle is flipped once, from the values shown to the opposite ones checked
            // after the restart.
            foreach (var label in new[] { "SOUND: ON", "LIMIT SHIP SPAWNING: ON", "GAME PACE: FAST", "CONTROLLER: ON" })
                game.Click(label);
            // Sound is now off, so the main menu's mute button reads UNMUTE.
            Assert.Contains("\"UNMUTE\"", game.Click("<<"));
            // Escape on the main menu ends the runner, which saves nothing further.
            game.Run("key Escape");
            Assert.True(game.Runner.Ended);
        }

        // The new TestGame shares the DataPath and boots with every flipped setting read back.
        using var again = new TestGame(data);
        Assert.Contains("\"UNMUTE\"", again.Boot().Screen());   // the SaveManager file
        var screen = again.Click("SETTINGS");
        foreach (var label in new[] { "SOUND: OFF", "LIMIT SHIP SPAWNING: OFF", "GAME PACE: SLOW", "CONTROLLER: OFF" })
            Assert.Contains("\"" + label + "\"", screen);
    }

    [Fact]
    public void HelpRunsThroughEveryPageBackToTheMenu()
    {
        using var game = new TestGame();
        game.Boot().Click("HELP");
        Assert.Contains("DRAG TO MOVE CAMERA", game.Screen());
        // Each NEXT moves one page, and GOT IT! on the last page returns to the menu. Escape from
        // any page does the same.
        Assert.Contains("TAP TO MOVE YOUR UNITS", game.Click("NEXT"));
        Assert.Contains("YOU CAN ONLY CAPTURE", game.Click("NEXT"));
        Assert.Contains("YOU WIN", game.Click("NEXT"));
        Assert.Contains("\"START\"", game.Click("GOT IT!"));

        game.Click("HELP");
        game.Click("NEXT");
        Assert.Contains("\"START\"", game.Key("Escape"));
    }

    [Fact]
    public void AchievementsSignInThenShowTheOverlayAndMuteToggles()
    {
        using var game = new TestGame();
        game.Boot();
        // The first click on the achievements sprite only signs in and shows no overlay. Later
        // clicks, on the sprite or on the ACHIEVEMENTS text, list FirstVictory.
        Assert.DoesNotContain("Achievement FirstVictory", game.Click("AchievementsSprite"));
        Assert.True(Cloud.IsSignedIn);
        Assert.Contains("Achievement FirstVictory ", game.Click("AchievementsSprite"));
        Assert.Contains("Achievement FirstVictory ", game.Click("ACHIEVEMENTS"));

        // MUTE and UNMUTE swap labels and set SaveManager.MuteSound each way.
        Assert.Contains("\"UNMUTE\"", game.Click("MUTE"));
        Assert.True(IceCore.SaveManager.MuteSound);
        Assert.Contains("\"MUTE\"", game.Click("UNMUTE"));
        Assert.False(IceCore.SaveManager.MuteSound);

        // << on the main menu ends the run, like Escape.
        game.Click("<<");
        Assert.True(game.Runner.Ended);
    }

    [Fact]
    public void FacebookOpensAboutWhoseLinksOpenAndExitOpensTheFacebookPage()
    {
        using var game = new TestGame();
        game.Boot();
        // EXIT overlaps SETTINGS in this layout: click its right end.
        var exit = game.Run("click 815 132", "wait 2", "screen");
        // The exit button opens the page's app link, then its web link, and the menu stays up. The
        // absence of SOUND: shows that SETTINGS was not hit.
        Assert.Contains("OpenURL fb://page/", exit);
        Assert.Contains("OpenURL https://www.facebook.com/", exit);
        Assert.Contains("\"START\"", exit);
        Assert.DoesNotContain("SOUND:", exit);
        // The app page took over (the game lost focus): no web page after it.
        var app = game.Run("click 815 132", "focus off", "wait 1", "focus on");
        Assert.Contains("OpenURL fb://page/", app);
        Assert.DoesNotContain("OpenURL https://", app);

        // This image opens the about screen. Its four links print four OpenURL lines, and both
        // middle labels go to the same address.
        game.Click("Facebook");
        var links = game.Click("CREATED BY JOHN DOE") + game.Click("[ HE IS AWESOME, YOU SHOULD FOLLOW HIM! ]")
            + game.Click("@EXAMPLEDEV") + game.Click("CONTACT SUPPORT");
        // Only OpenURL lines are kept, and each has its trailing carriage return trimmed.
        Assert.Equal(new[] { "OpenURL http://studio.example/", "OpenURL https://twitter.com/exampledev",
            "OpenURL https://twitter.com/exampledev", "OpenURL http://studio.example/ice/support.html" },
            links.Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.TrimEnd('\r')));
        // The about screen closes with Escape or <<.
        Assert.Contains("\"START\"", game.Key("Escape"));
        game.Click("Facebook");
        Assert.Contains("\"START\"", game.Click("<<"));
    }

    /// <summary>Clicks the centre of the image of this sprite shown in this colour.</summary>
    static void ClickImage(TestGame game, string sprite, string color)
    {
        // The pattern is anchored per line and requires both the exact sprite and the exact
        // colour. It captures the centre x and y used for the click.
        var m = Regex.Match(game.Screen(), "^image " + sprite + " at (\\d+),(\\d+) size \\S+ color " + color + "$", RegexOptions.Multiline);
        Assert.True(m.Success, sprite + " " + color + " not on screen");
        game.Run("click " + m.Groups[1].Value + " " + m.Groups[2].Value, "wait 0.5");
    }
}

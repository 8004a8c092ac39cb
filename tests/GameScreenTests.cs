using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ice;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game screens: loading, ad, the game with its HUD, pause, saved game, victory, game over
/// and rating. These helpers read the screen straight from ScreenListing and wait for a shown
/// screen's buttons to be ready.
/// </summary>
public class GameScreenTests
{
    static string Screen()
    {
        var w = new StringWriter();
        ScreenListing.Write(w);
        return w.ToString();
    }

    /// <summary>
    /// Waits until the text shows, then half a second more for its buttons to be ready. Frames
    /// run faster than real time, so the limit is a minute of real time for the loading thread.
    /// </summary>
    static string WaitFor(TestGame game, string text)
    {
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < 60; System.Threading.Thread.Sleep(10))
        {
            game.Runner.Run("wait 0.5");
            if (Screen().Contains(text))
            {
                game.Runner.Run("wait 0.5");
                return Screen();
            }
        }
        throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + Screen());
    }

    /// <summary>Clicks the first text or image shown exactly so, then waits half a second.</summary>
    static string Click(TestGame game, string text)
    {
        var m = Regex.Match(Screen(), "^(?:text \"" + Regex.Escape(text) + "\"|image " + Regex.Escape(text) + ") at (-?\\d+),(-?\\d+)", RegexOptions.Multiline);
        Assert.True(m.Success, "not on screen: " + text + "\n" + Screen());
        game.Runner.Run("click " + m.Groups[1].Value + " " + m.Groups[2].Value);
        game.Runner.Run("wait 0.5");
        return Screen();
    }

    static string Key(TestGame game, string key)
    {
        game.Runner.Run("key " + key);
        game.Runner.Run("wait 0.5");
        return Screen();
    }

    /// <summary>START, PLAY! with the help already seen, and wait for the HUD.</summary>
    static void StartGame(TestGame game)
    {
        IceCore.SaveManager.HelpShown = true;
        Click(game, "START");
        Click(game, "PLAY!");
        WaitFor(game, "ATTACK:");
    }

    /// <summary>Gives every station to the team, so TeamControllerHuman wins or loses 5 s later.</summary>
    static string EndGame(TestGame game, bool won)
    {
        var team = won ? IceCore.Game.PlayerTeam : IceCore.Game.Teams.First(t => !t.PlayerControlled && !t.Neutral);
        foreach (var station in IceCore.Game.Stations)
            station.Team = team;
        return WaitFor(game, won ? "VICTORY!" : "GAME OVER");
    }

    static string World() =>
        IceCore.Game.PlayerColor.r + "," + IceCore.Game.PlayerColor.g + "," + IceCore.Game.PlayerColor.b + " " + string.Join(" ", IceCore.Game.Stations.Select(s => s.Position.x.ToString("F1") + "," + s.Position.y.ToString("F1") + ":" + s.Team.ID));

    [Fact]
    public void FirstPlayShowsHelpThenLoadsIntoTheGameSkippingTheFirstAd()
    {
        using var game = new TestGame().Boot();
        Click(game, "START");
        Assert.Contains("\"NEXT\"", Click(game, "PLAY!"));
        Click(game, "NEXT");
        Click(game, "NEXT");
        Click(game, "NEXT");
        Assert.Contains("\"LOADING...\"", Click(game, "GOT IT!"));
        var hud = WaitFor(game, "ATTACK:");

        Assert.Contains("text \"<<\"", hud);
        Assert.True(IceCore.SaveManager.HelpShown);
        Assert.Contains("ShowDefaultAd()", game.Output);
        Assert.DoesNotContain("Showing AD", game.Output);
        Assert.Equal(0, PlayerPrefs.GetInt("first_ad", 1));
    }

    [Fact]
    public void PauseResumesOpensSettingsAndExitSavesTheGameThatStartOffersAfterARestart()
    {
        string dataPath, world;
        using (var game = new TestGame().Boot())
        {
            dataPath = game.DataPath;
            StartGame(game);
            Assert.Contains("\"RESUME\"", Click(game, "<<"));
            Assert.Contains("ATTACK:", Click(game, "RESUME"));
            Assert.Contains("\"SETTINGS\"", Key(game, "Escape"));
            Assert.Contains("\"SOUND: ON\"", Click(game, "SETTINGS"));
            Assert.Contains("\"RESUME\"", Click(game, "<<"));
            world = World();
            Assert.Contains("\"START\"", Click(game, "EXIT"));
            Assert.Null(IceCore.Game);
            Assert.Contains("Analytics gameExited", game.Output);
        }

        using (var game = new TestGame(dataPath).Boot())
        {
            Assert.Contains("\"THERE IS A SAVED GAME\"", Click(game, "START"));
            Assert.Contains("\"START\"", Key(game, "Escape"));
            Click(game, "START");
            Assert.Contains("\"START\"", Click(game, "<<"));
            Click(game, "START");
            Click(game, "RESUME");
            WaitFor(game, "ATTACK:");
            Assert.Equal(world, World());
            Assert.Contains("Showing AD", game.Output);

            Key(game, "Escape");
            Click(game, "EXIT");
            Click(game, "START");
            Assert.Contains("\"PLAY!\"", Click(game, "NEW GAME"));
            Assert.False(IceCore.SaveManager.HasRecentGame());
        }
    }

    [Fact]
    public void VictoryOkAsksForARatingUntilRatedAndDropsTheFinishedGame()
    {
        using var game = new TestGame().Boot();
        StartGame(game);
        EndGame(game, won: true);
        Assert.Equal(1, IceCore.SaveManager.Victories);
        Assert.Contains("\"VICTORY!\"", WaitFor(game, "\"OK\""));
        Assert.False(IceCore.SaveManager.HasRecentGame());

        Assert.Contains("\"RATE THE GAME!\"", Click(game, "OK"));
        Assert.Equal(1, PlayerPrefs.GetInt("rate_asked_count", 0));
        Assert.Contains("\"START\"", Click(game, "RATE THE GAME!"));
        Assert.Contains("OpenURL market://details?id=", game.Output);
        Assert.True(IceCore.SaveManager.IsRated);

        StartGame(game);
        EndGame(game, won: true);
        Assert.Contains("\"START\"", Click(game, "OK"));
        Assert.Null(IceCore.Game);
    }

    [Fact]
    public void RateLaterAndEscapeGoToTheMenu()
    {
        using var game = new TestGame().Boot();
        foreach (var leave in new[] { "LATER", "Escape" })
        {
            IceCore.ScreenManager.ChangeScreen(new ScreenRate());
            WaitFor(game, "RATE THE GAME!");
            Assert.Contains("\"START\"", leave == "LATER" ? Click(game, leave) : Key(game, leave));
        }
        Assert.False(IceCore.SaveManager.IsRated);
        Assert.DoesNotContain("OpenURL", game.Output);
    }

    [Fact]
    public void GameOverOkAndEscapeAndVictoryEscapeEndTheGameAtTheMenu()
    {
        using var game = new TestGame().Boot();
        StartGame(game);
        EndGame(game, won: false);
        Assert.Equal(1, IceCore.SaveManager.Loses);
        Assert.False(IceCore.SaveManager.HasRecentGame());
        Assert.Contains("\"START\"", Click(game, "OK"));
        Assert.Null(IceCore.Game);

        StartGame(game);
        EndGame(game, won: false);
        Assert.Contains("\"START\"", Key(game, "Escape"));
        Assert.Null(IceCore.Game);

        StartGame(game);
        EndGame(game, won: true);
        Assert.Contains("\"START\"", Key(game, "Escape"));
        Assert.Null(IceCore.Game);
        Assert.Equal(0, PlayerPrefs.GetInt("rate_asked_count", 0));
    }
}

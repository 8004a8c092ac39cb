/*
 * Walks through the in-game screens by clicking labels and pressing keys in a booted TestGame, and
 * checks the screen text, the captured output and SaveManager state. Some tests start a second
 * TestGame on the first one's DataPath. That way, a saved game and PlayerPrefs written by one run
 * are read back by the next. World gives a fingerprint of a running game, so a resumed game can be
 * compared with the one that was saved.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ice;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game screens: loading and its error, ad, the game with its HUD, pause, saved game, victory, game over
/// and rating.
/// </summary>
public class GameScreenTests
{
    /// <summary>
    /// Joins the player colour's RGB with each station's position, to one decimal place, and its
    /// owning team ID. Equal strings mean the same colour, layout and ownership.
    /// </summary>
    static string World() =>
        IceCore.Game.PlayerColor.r + "," + IceCore.Game.PlayerColor.g + "," + IceCore.Game.PlayerColor.b + " " + string.Join(" ", IceCore.Game.Stations.Select(s => s.Position.x.ToString("F1") + "," + s.Position.y.ToString("F1") + ":" + s.Team.ID));

    [Fact]
    public void PauseResumesOpensSettingsAndExitSavesTheGameThatStartOffersAfterARestart()
    {
        string dataPath, world;
        using (var game = new TestGame().Boot())
        {
            dataPath = game.DataPath;
            game.StartGame();
            // The HUD's << button opens pause. Escape from the game opens pause as well.
            Assert.Contains("\"RESUME\"", game.Click("<<"));
            Assert.Contains("ATTACK:", game.Click("RESUME"));
            Assert.Contains("\"SETTINGS\"", game.Key("Escape"));
            Assert.Contains("\"SOUND: ON\"", game.Click("SETTINGS"));
            Assert.Contains("\"RESUME\"", game.Click("<<"));
            // The fingerprint is taken while paused, before EXIT leaves the game and IceCore.Game
            // becomes null.
            world = World();
            Assert.Contains("\"START\"", game.Click("EXIT"));
            Assert.Null(IceCore.Game);
            Assert.Contains("Analytics gameExited", game.Output);
        }

        // Same DataPath, so START first offers the saved game. Escape and << each back out of that
        // offer before START and RESUME finally load it.
        using (var game = new TestGame(dataPath).Boot())
        {
            Assert.Contains("\"THERE IS A SAVED GAME\"", game.Click("START"));
            Assert.Contains("\"START\"", game.Key("Escape"));
            game.Click("START");
            Assert.Contains("\"START\"", game.Click("<<"));
            game.Click("START");
            game.Click("RESUME");
            game.WaitFor("ATTACK:");
            Assert.Equal(world, World());
            // The resume path shows the default ad.
            Assert.Contains("ShowDefaultAd()", game.Output);

            game.Key("Escape");
            game.Click("EXIT");
            game.Click("START");
            // NEW GAME drops the saved game, so HasRecentGame is false afterwards.
            Assert.Contains("\"PLAY!\"", game.Click("NEW GAME"));
            Assert.False(IceCore.SaveManager.HasRecentGame());
        }
    }

    [Fact]
    public void VictoryOkAsksForARatingUntilRatedAndDropsTheFinishedGame()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // Winning counts a victory and drops the saved game before OK is even clicked.
        Assert.Contains("\"OK\"", game.EndGame(won: true));
        Assert.Equal(1, IceCore.SaveManager.Victories);
        Assert.False(IceCore.SaveManager.HasRecentGame());

        // The first OK after a win asks for a rating and raises rate_asked_count to 1. The rating
        // button opens the store page, sets IsRated and returns to the menu.
        Assert.Contains("\"RATE THE GAME!\"", game.Click("OK"));
        Assert.Equal(1, PlayerPrefs.GetInt("rate_asked_count", 0));
        Assert.Contains("\"START\"", game.Click("RATE THE GAME!"));
        Assert.Contains("OpenURL market://details?id=", game.Output);
        Assert.True(IceCore.SaveManager.IsRated);

        // Once the game is rated, a second win's OK goes straight to the menu and clears
        // IceCore.Game.
        game.StartGame();
        game.EndGame(won: true);
        Assert.Contains("\"START\"", game.Click("OK"));
        Assert.Null(IceCore.Game);
    }

    [Fact]
    public void AFocusLossPausesAndSavesARunningGameButNotAWonOne()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // A focus off and on cycle during play brings up pause and writes a saved game.
        Assert.Contains("\"RESUME\"", game.Run("focus off", "focus on", "wait 0.5", "screen"));
        Assert.True(IceCore.SaveManager.HasRecentGame());
        game.Click("RESUME");
        game.EndGame(won: true);
        // After a win, the same focus cycle keeps the victory screen. It opens no pause and leaves
        // no saved game.
        var screen = game.Run("focus off", "wait 0.5", "focus on", "wait 0.5", "screen");
        Assert.Contains("\"VICTORY!\"", screen);
        Assert.DoesNotContain("\"RESUME\"", screen);
        Assert.False(IceCore.SaveManager.HasRecentGame());
    }

    [Fact]
    public void AHudPlusSpendsAnUpgradeOnItsSkillOnlyWhileOneIsLeft()
    {
        using var game = new TestGame().Boot();
        var team = game.StartGame().PlayerTeam;
        team.UpgradesAvailabe = 1;
        // The Plus image's position is captured while one upgrade is available.
        var plus = Regex.Match(game.Run("wait 0.5", "screen"), "image Plus at (\\d+),(\\d+)");
        Assert.Contains("ATTACK: <color=#ffa500FF>2</color>", game.Click("Plus"));
        Assert.Equal((2, 0), (team.Attack, team.UpgradesAvailabe));
        // Clicking the same spot with no upgrades left changes nothing. Health and Speed stay 1
        // and Attack stays 2.
        game.Run("click " + plus.Groups[1] + " " + plus.Groups[2], "wait 0.5");
        Assert.Equal((2, 1, 1, 0), (team.Attack, team.Health, team.Speed, team.UpgradesAvailabe));
    }

    [Fact]
    public void AnUnreadableSavedGameShowsTheLoadingErrorAndNoGame()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // Exiting after this wait leaves a saved file for the START and RESUME path below.
        game.Run("key Escape", "wait 2");   // the pause screen saves the game after a second
        game.Click("EXIT");
        var save = Path.Combine(game.DataPath, "recent_game.savedata");
        // Keeps only the first 200 bytes, so loading fails. The slice throws if the save is
        // shorter than 200 bytes.
        File.WriteAllBytes(save, File.ReadAllBytes(save)[..200]);
        game.Click("START");
        game.Click("RESUME");
        // Waits up to 10 seconds for the loading error. That screen must not show the HUD.
        Assert.DoesNotContain("ATTACK:", game.WaitFor("COULD NOT LOAD GAME =[", 10));
    }

    [Fact]
    public void RateLaterAndEscapeGoToTheMenu()
    {
        using var game = new TestGame().Boot();
        foreach (var leave in new[] { "LATER", "Escape" })
        {
            // The rating screen is opened directly, then left once by LATER and once by Escape.
            // Neither way sets IsRated or opens a URL.
            IceCore.ScreenManager.ChangeScreen(new ScreenRate());
            game.WaitFor("RATE THE GAME!");
            Assert.Contains("\"START\"", leave == "LATER" ? game.Click(leave) : game.Key(leave));
        }
        Assert.False(IceCore.SaveManager.IsRated);
        Assert.DoesNotContain("OpenURL", game.Output);
    }

    [Fact]
    public void GameOverOkAndEscapeAndVictoryEscapeEndTheGameAtTheMenu()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // A loss counts in Loses and drops the saved game.
        game.EndGame(won: false);
        Assert.Equal(1, IceCore.SaveManager.Loses);
        Assert.False(IceCore.SaveManager.HasRecentGame());
        Assert.Contains("\"START\"", game.Click("OK"));
        Assert.Null(IceCore.Game);

        game.StartGame();
        game.EndGame(won: false);
        Assert.Contains("\"START\"", game.Key("Escape"));
        Assert.Null(IceCore.Game);

        game.StartGame();
        game.EndGame(won: true);
        // Escape from victory skips the rating prompt, so rate_asked_count stays 0.
        Assert.Contains("\"START\"", game.Key("Escape"));
        Assert.Null(IceCore.Game);
        Assert.Equal(0, PlayerPrefs.GetInt("rate_asked_count", 0));
    }
}

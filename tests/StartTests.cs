using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void EscapeOnTheMainMenuQuitsTheRun()
    {
        using var game = new TestGame().Boot();
        game.Run("key Escape");
        Assert.True(EngineLoop.QuitRequested);
        Assert.True(game.Runner.Ended);
        Assert.Equal("", game.Run("wait 1", "screen"));
    }

    [Fact]
    public void ASecondRunReadsBackWhatTheFirstSaved()
    {
        string data;
        using (var first = new TestGame().Boot())
        {
            data = first.DataPath;
            first.Click("MUTE");
            first.Click("SETTINGS");
            first.WaitFor("GAME PACE: FAST");
            first.Click("GAME PACE: FAST");
            Assert.Contains("\"GAME PACE: SLOW\"", first.Screen());
        }

        using var second = new TestGame(data).Boot();
        Assert.Contains("\"UNMUTE\"", second.Screen());   // the SaveManager file
        second.Click("SETTINGS");
        var settings = second.WaitFor("GAME PACE");
        Assert.Contains("\"SOUND: OFF\"", settings);
        Assert.Contains("\"GAME PACE: SLOW\"", settings);  // PlayerPrefs
    }
}

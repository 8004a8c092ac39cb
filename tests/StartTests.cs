/*
 * Escape on the main menu must request a quit and end the runner, after which script lines print
 * nothing.
 */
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
}

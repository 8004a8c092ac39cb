/*
 * Boots a fresh test game for two simulated seconds, then checks that the printed screen shows the
 * menu background image and all six button labels.
 */
using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootsThroughTheSceneToTheMainMenu()
    {
        using var game = new TestGame();
        var screen = game.Run("wait 2", "screen");
        Assert.Contains("image MenuBackground at 640,360 size 1280,720", screen);
        foreach (var label in new[] { "START", "SETTINGS", "HELP", "EXIT", "MUTE", "ACHIEVEMENTS" })
            Assert.Contains("text \"" + label + "\"", screen);
    }
}

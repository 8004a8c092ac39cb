using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ice;
using Trollpants.CloudOnce;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh scene from the example's SceneBuilder, with an empty temporary persistentDataPath (or
/// the one given, for a second start), driven by the example's ScriptRunner. Everything the game
/// and the stand-in print (Debug, OpenURL, Analytics) is captured.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string DataPath;
    public readonly ScriptRunner Runner;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter sync;
    readonly TextWriter console = Console.Out;

    public TestGame(string dataPath = null)
    {
        DataPath = dataPath ?? Directory.CreateTempSubdirectory("ice-test").FullName;
        sync = TextWriter.Synchronized(output);
        Console.SetOut(sync);
        EngineLoop.Reset();
        Application.persistentDataPath = DataPath;
        SceneBuilder.Build();
        // No ad-weights server in tests unless one asks for it: a local port nobody listens on.
        GameMasterServer.instance.masterServerUrl = "http://127.0.0.1:9/game-masterserver-android.xml";
        // CloudOnce's state is static and outlives a run here; a new run starts signed out.
        typeof(Cloud).GetProperty("IsSignedIn").SetValue(null, false);
        typeof(Cloud).GetField("OnSignedInChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Runner = new ScriptRunner(Console.Out);
    }

    /// <summary>All output so far.</summary>
    public string Output { get { lock (sync) return output.ToString(); } }

    /// <summary>Runs script lines and returns what they printed.</summary>
    public string Run(params string[] lines)
    {
        int mark = Output.Length;
        foreach (var line in lines)
            Runner.Run(line);
        return Output.Substring(mark);
    }

    public string Screen() => Run("screen");

    /// <summary>Boots to the main menu.</summary>
    public TestGame Boot()
    {
        Assert.Contains("\"START\"", Run("wait 2", "screen"));
        return this;
    }

    /// <summary>
    /// Runs half-second waits until the screen shows the text, then half a second more for its
    /// buttons to be ready; returns that screen.
    /// </summary>
    public string WaitFor(string text, float maxSeconds = 60)
    {
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < maxSeconds; )
            if (Run("wait 0.5", "screen").Contains(text))
                return Run("wait 0.5", "screen");
        throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + Screen());
    }

    /// <summary>Clicks the centre of the first text or image shown exactly so; returns the output and the screen after.</summary>
    public string Click(string text)
    {
        var m = Regex.Match(Screen(), "^(?:text \"" + Regex.Escape(text) + "\"|image " + Regex.Escape(text) + ") at (-?\\d+),(-?\\d+)", RegexOptions.Multiline);
        if (!m.Success)
            throw new Xunit.Sdk.XunitException("not on screen: " + text + "\n" + Screen());
        return Run("click " + m.Groups[1].Value + " " + m.Groups[2].Value, "wait 0.5", "screen");
    }

    /// <summary>Presses the key; returns the output and the screen after.</summary>
    public string Key(string name) => Run("key " + name, "wait 0.5", "screen");

    /// <summary>
    /// Starts a game as PLAY! and RESUME do once their menus are done (the loading screen, then
    /// the game screen, no ad) and waits for the HUD.
    /// </summary>
    public IceGame StartGame(WorldSize size = WorldSize.Tiny, ControlMode mode = ControlMode.Simple, bool loadFromRecent = false)
    {
        var game = new IceGame { WorldSize = size, ControlMode = mode, DifficultyMode = DifficultyMode.Normal, PlayerColor = Balance.TeamColors[0], LoadFromRecent = loadFromRecent };
        IceCore.ScreenManager.ChangeScreen(new ScreenGameLoading { Game = game, Callback = () => IceCore.ScreenManager.ChangeScreen(new ScreenGame()) });
        WaitFor("ATTACK:");
        return game;
    }

    /// <summary>
    /// Gives every station, at full health, to the player or to an AI team, so that the game's
    /// own rules declare the victory or the loss; returns that screen.
    /// </summary>
    public string EndGame(bool won = true)
    {
        var team = won ? IceCore.Game.PlayerTeam : IceCore.Game.Teams.First(t => !t.PlayerControlled && !t.Neutral);
        foreach (var station in IceCore.Game.Stations)
        {
            station.Team = team;
            station.Health = float.MaxValue;   // cut to the team's maximum in the next update
        }
        return WaitFor(won ? "VICTORY!" : "GAME OVER");
    }

    /// <summary>
    /// A purchase event for the product, built by reflection: the billing stand-in never reports
    /// one, so only tests can fake a purchase, through StoreLogic.ProcessPurchase.
    /// </summary>
    public static UnityEngine.Purchasing.PurchaseEventArgs Purchase(string productId)
    {
        var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
        var product = (UnityEngine.Purchasing.Product)Activator.CreateInstance(typeof(UnityEngine.Purchasing.Product), flags, null, new object[] { productId }, null);
        var args = (UnityEngine.Purchasing.PurchaseEventArgs)Activator.CreateInstance(typeof(UnityEngine.Purchasing.PurchaseEventArgs), true);
        typeof(UnityEngine.Purchasing.PurchaseEventArgs).GetProperty("purchasedProduct").SetValue(args, product);
        return args;
    }

    public void Dispose()
    {
        Runner.End();
        Console.SetOut(console);
    }
}

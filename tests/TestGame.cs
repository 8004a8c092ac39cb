using System;
using System.IO;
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
    /// Runs half-second waits until the screen shows the text. Loading runs on a thread in real
    /// time, so the limit is in real seconds.
    /// </summary>
    public string WaitFor(string text, float maxSeconds = 60)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < maxSeconds)
        {
            var screen = Run("wait 0.5", "screen");
            if (screen.Contains(text))
                return screen;
        }
        throw new Xunit.Sdk.XunitException("never shown: " + text + "\n" + Screen());
    }

    /// <summary>Clicks the centre of the first text line that shows exactly this text.</summary>
    public string Click(string text)
    {
        foreach (var line in Screen().Split('\n'))
        {
            var m = System.Text.RegularExpressions.Regex.Match(line, "^(?:text \"" + System.Text.RegularExpressions.Regex.Escape(text) + "\"|image " + System.Text.RegularExpressions.Regex.Escape(text) + ") at (-?\\d+),(-?\\d+)");
            if (m.Success)
                return Run("click " + m.Groups[1].Value + " " + m.Groups[2].Value, "wait 0.5");
        }
        throw new Xunit.Sdk.XunitException("not on screen: " + text + "\n" + Screen());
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

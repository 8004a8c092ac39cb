using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Ice;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The service jobs (issue 6): premium, ads, ad weights, sign-in and achievements, analytics,
/// links. Each game points GameMasterServer at a local address (an unused port unless a test
/// serves the weights itself).
/// </summary>
public class ServiceTests
{
    [Fact]
    public void PremiumStaysLockedWithoutAPurchase()
    {
        using var game = Start();
        game.Boot();
        game.Click("START");
        game.Click("WORLD SIZE: NORMAL");
        Assert.Contains("\"[NOT AVAILABLE]\"", game.Screen());
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", game.Click("BUY NOW!"));
        game.Click("LATER");
        game.Click("WORLD SIZE: NORMAL");
        game.Run("key Escape", "wait 0.5");
        Assert.DoesNotContain("YOU NEED PREMIUM", game.Screen());

        // PRO is never offered among the difficulties.
        string offered = "";
        for (int i = 0; i < 4; i++)
        {
            string difficulty = Regex.Match(game.Screen(), "\"(DIFFICULTY: \\w+)\"").Groups[1].Value;
            offered += difficulty + ";";
            game.Click(difficulty);
        }
        Assert.DoesNotContain("PRO", offered);

        // Another product bought does not unlock it; a game still shows its ad and has no fast forward.
        StoreLogic.instance.ProcessPurchase(TestGame.Purchase("coins"));
        Assert.Contains("ProcessPurchase: FAIL. Unrecognized product: 'coins'", game.Output);
        Play(game);
        Assert.Contains("ShowDefaultAd()", game.Output);
        Assert.DoesNotContain("GamespeedNormalSprite", game.Screen());
        game.Run("stick L 0 0", "wait 0.5", "pad Y", "wait 0.5");
        Assert.Equal(GameSpeed.Normal, IceCore.Game.GameSpeed);
        Assert.False(IceCore.IsPremium);
    }

    [Fact]
    public void FakedPurchaseUnlocksPremium()
    {
        using var game = Start();
        game.Boot();
        game.Click("START");
        game.Click("WORLD SIZE: NORMAL");
        Assert.Equal(PurchaseProcessingResult.Complete, StoreLogic.instance.ProcessPurchase(TestGame.Purchase("premium")));
        game.Run("wait 0.5");
        Assert.DoesNotContain("YOU NEED PREMIUM", game.Screen());
        game.Click("WORLD SIZE: NORMAL");
        Assert.Contains("\"WORLD SIZE: BIG\"", game.Screen());

        game.Click("<<");
        game.Click("START");
        for (int i = 0; i < 3; i++)
            game.Click(Regex.Match(game.Screen(), "\"(DIFFICULTY: \\w+)\"").Groups[1].Value);
        Assert.Contains("\"DIFFICULTY: PRO\"", game.Screen());
        Play(game);
        Assert.DoesNotContain("ShowDefaultAd()", game.Output);
        Assert.Contains("image GamespeedNormalSprite", game.Screen());
        game.Run("stick L 0 0", "wait 0.5", "pad Y", "wait 0.5");
        Assert.Equal(GameSpeed.Fast, IceCore.Game.GameSpeed);
    }

    [Fact]
    public void AdsSkipTheFirstThenFollowWeightsAndCounts()
    {
        var game = Start();
        game.Boot();
        Play(game);
        Assert.Contains("ShowDefaultAd()", game.Output);
        Assert.DoesNotContain("Showing AD", game.Output);

        game.Run("key Escape", "wait 0.5");
        game.Click("EXIT");
        string second = Play(game);
        Assert.Contains("Showing AD: AdMob", second);
        Assert.Contains("AdMob interstitial", second);
        Assert.Equal(1, PlayerPrefs.GetInt(AdHandler.AdCountAdmob, 0));
        string data = game.DataPath;
        game.Dispose();

        // Equal weights (the defaults): the provider shown less often so far comes first.
        using var next = Start(data);
        next.Boot();
        string third = Play(next);
        Assert.Contains("Showing AD: UnityADS", third);
        Assert.Contains("UnityAds show", third);
        Assert.Equal(1, PlayerPrefs.GetInt(AdHandler.AdCountAdmob, 0));
        Assert.Equal(1, PlayerPrefs.GetInt(AdHandler.AdCountUnity, 0));
    }

    [Fact]
    public void AdWeightsDownloadAndNewerTimeStampResetsAdCounts()
    {
        string xml = File.ReadAllText(Path.Combine(RepoRoot(), "stubs", "masterserver", "game-masterserver-android.xml"));
        using var server = Serve(xml, out string url);
        string data = null;
        foreach (int countsAfter in new[] { 0, 3 })
        {
            using var game = Start(data, url);
            data = game.DataPath;
            PlayerPrefs.SetInt(AdHandler.AdCountAdmob, 3);
            game.Boot();
            Assert.True(Until(game, () => GameMasterServer.instance.downloaded));
            Assert.Equal(40f, PlayerPrefs.GetFloat("masterserver_admob", 0));
            Assert.Equal(60f, PlayerPrefs.GetFloat("masterserver_unity", 0));
            // TimeStamp 1 is newer than none stored, but not newer than the 1 stored by the first run.
            Assert.Equal(countsAfter, PlayerPrefs.GetInt(AdHandler.AdCountAdmob, -1));
        }
    }

    [Fact]
    public void AdWeightsWithoutServerKeepTheStoredOnesAndLogTheFailure()
    {
        using var game = Start();
        PlayerPrefs.SetFloat("masterserver_admob", 70);
        game.Boot();
        Assert.True(Until(game, () => game.Output.Contains("Exception:")));
        Assert.Contains("Master Server Received: \n", game.Output);
        Assert.False(GameMasterServer.instance.downloaded);
        Assert.Equal(70f, GameMasterServer.instance.AdMob);
        Assert.Equal(50f, GameMasterServer.instance.Unity);
    }

    [Fact]
    public void SignInAndAchievementsReachTheStandIn()
    {
        var game = Start();
        game.Boot();
        Assert.False(CloudOnceHandler.instance.IsSignedIn);
        game.Click("ACHIEVEMENTS");
        Assert.True(CloudOnceHandler.instance.IsSignedIn);
        Assert.Equal(1, PlayerPrefs.GetInt("auto_sign_in", 0));

        Win(game);
        game.Run("wait 16");
        game.Click("OK");
        game.Click("LATER");
        string overlay = game.Click("ACHIEVEMENTS");
        Assert.Contains("Achievement FirstVictory 100% unlocked", overlay);
        Assert.Contains("Achievement Win3Times 33.3", overlay);
        string data = game.DataPath;
        game.Dispose();

        using var next = Start(data);
        next.Run("wait 0.5");
        Assert.True(CloudOnceHandler.instance.IsSignedIn);
    }

    [Fact]
    public void AnalyticsEventsPrintTheirData()
    {
        using var game = Start();
        game.Boot();
        Assert.Contains("Analytics initialize premium=False timesPlayed=0", game.Output);
        Play(game);
        Assert.Contains("Analytics newGameStarted difficulty=Normal worldSize=Tiny controlMode=Simple loadFromRecent=False firstPlay=True", game.Output);
        game.Run("key Escape", "wait 0.5");
        Assert.Matches("Analytics gameExited Difficulty=Normal WorldSize=Tiny ControlMode=Simple LoadFromRecent=False FirstPlay=True GameTime=[0-9.]+", game.Click("EXIT"));
    }

    [Fact]
    public void FacebookOpenerAndRateScreenOpenTheirLinks()
    {
        using var game = Start();
        game.Boot();
        // EXIT is clicked right of its centre: there the tiny layout's SETTINGS box does not reach.
        string exit = ClickRightOf(game, "EXIT", 40);
        string web = game.Run(exit, "wait 1");
        Assert.Contains("OpenURL fb://page/", web);
        Assert.Contains("OpenURL https://www.facebook.com/", web);
        // The app page took over (the game lost focus): no web page after it.
        string app = game.Run(exit, "focus off", "wait 1", "focus on");
        Assert.Contains("OpenURL fb://page/", app);
        Assert.DoesNotContain("OpenURL https://", app);

        Win(game);
        game.Click("OK");
        Assert.Contains("OpenURL market://details?id=", game.Click("RATE THE GAME!"));
        Assert.Contains("\"START\"", game.Screen());
        Assert.True(IceCore.SaveManager.IsRated);
    }

    /// <summary>A fresh game with the ad-weights address set before the first frame, signed out.</summary>
    private static TestGame Start(string data = null, string masterServer = null)
    {
        var game = new TestGame(data);
        GameMasterServer.instance.masterServerUrl = masterServer ?? "http://127.0.0.1:" + FreePort() + "/";
        // CloudOnce's state is static and outlives a run here; a new run starts signed out.
        typeof(Cloud).GetField("<IsSignedIn>k__BackingField", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(Cloud).GetField("OnSignedInChanged", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return game;
    }

    /// <summary>From the main menu to a running game (help pages and saved game skipped); returns the output.</summary>
    private static string Play(TestGame game)
    {
        int mark = game.Output.Length;
        if (game.Screen().Contains("\"START\""))
            game.Click("START");
        if (game.Screen().Contains("\"NEW GAME\""))
            game.Click("NEW GAME");
        game.Click("PLAY!");
        for (string screen = game.Screen(); screen.Contains("\"NEXT\"") || screen.Contains("\"GOT IT!\""); screen = game.Screen())
            game.Click(screen.Contains("\"NEXT\"") ? "NEXT" : "GOT IT!");
        game.WaitFor("ATTACK:");
        return game.Output.Substring(mark);
    }

    /// <summary>Plays a game and gives the player every station, so that the game's own rules declare the win.</summary>
    private static void Win(TestGame game)
    {
        Play(game);
        for (int i = 0; i < IceCore.Game.Stations.Count; i++)
            IceCore.Game.Stations[i].Team = IceCore.Game.PlayerTeam;
        game.WaitFor("\"VICTORY!\"");
    }

    /// <summary>The click command for a point dx pixels right of a text's centre.</summary>
    private static string ClickRightOf(TestGame game, string text, int dx)
    {
        var m = Regex.Match(game.Screen(), "text \"" + Regex.Escape(text) + "\" at (\\d+),(\\d+)");
        return "click " + (int.Parse(m.Groups[1].Value) + dx) + " " + m.Groups[2].Value;
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Serves the text at every path of a free local port until disposed.</summary>
    private static HttpListener Serve(string text, out string url)
    {
        int port = FreePort();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (System.Exception) { return; }
                byte[] body = Encoding.UTF8.GetBytes(text);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        url = "http://127.0.0.1:" + port + "/game-masterserver-android.xml";
        return listener;
    }

    /// <summary>Runs half-second waits until the condition holds, for at most a minute of real time.</summary>
    private static bool Until(TestGame game, System.Func<bool> condition)
    {
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !condition() && clock.Elapsed.TotalSeconds < 60; )
            game.Run("wait 0.5");
        return condition();
    }

    private static string RepoRoot()
    {
        var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
            dir = dir.Parent;
        return dir.FullName;
    }
}

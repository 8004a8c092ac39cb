/*
 * Exercises the outside services from a booted TestGame. These are the premium lock and a purchase
 * faked through StoreLogic.ProcessPurchase, the choice between two ad providers, weight download,
 * CloudOnce sign-in and achievements, and analytics. Ad counts and weights persist in PlayerPrefs
 * under the run's DataPath. Some tests therefore boot twice on one DataPath to see values carry
 * over. Serve hosts a fixed text on a free loopback port for GameMasterServer to fetch. Until
 * polls with half-second waits, and RepoRoot finds the folder that holds stubs.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Ice;
using Trollpants.CloudOnce;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The service jobs (issue 6): premium, ads, ad weights, sign-in and achievements, analytics.
/// Each game points GameMasterServer at a local address (an unused port unless a test serves the
/// weights itself).
/// </summary>
public class ServiceTests
{
    [Fact]
    public void PremiumStaysLockedWithoutAPurchase()
    {
        using var game = new TestGame();
        game.Boot().Click("START");
        Assert.Contains("\"[NOT AVAILABLE]\"", game.Click("WORLD SIZE: NORMAL"));
        // BUY NOW! fails because no purchase has been recorded.
        Assert.Contains("BuyProductID: FAIL. Not purchasing product", game.Click("BUY NOW!"));
        game.Click("LATER");
        game.Click("WORLD SIZE: NORMAL");
        Assert.DoesNotContain("YOU NEED PREMIUM", game.Key("Escape"));

        // PRO is never offered among the difficulties.
        string offered = "";
        // Four clicks on the difficulty button record each label it shows. PRO must not be among
        // them.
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
        // With HelpShown set, PLAY! skips the help pages and goes straight to loading.
        IceCore.SaveManager.HelpShown = true;
        game.Click("PLAY!");
        // A free player's HUD has no game-speed image.
        Assert.DoesNotContain("GamespeedNormalSprite", game.WaitFor("ATTACK:"));
        Assert.Contains("ShowDefaultAd()", game.Output);
        // Pressing pad Y leaves GameSpeed at Normal without premium.
        game.Run("stick L 0 0", "wait 0.5", "pad Y", "wait 0.5");
        Assert.Equal(GameSpeed.Normal, IceCore.Game.GameSpeed);
        Assert.False(IceCore.IsPremium);
    }

    [Fact]
    public void FakedPurchaseUnlocksPremium()
    {
        using var game = new TestGame();
        game.Boot().Click("START");
        game.Click("WORLD SIZE: NORMAL");
        // ProcessPurchase returns Complete for premium. Within half a second the open premium
        // prompt is gone, and the next click selects BIG.
        Assert.Equal(PurchaseProcessingResult.Complete, StoreLogic.instance.ProcessPurchase(TestGame.Purchase("premium")));
        Assert.DoesNotContain("YOU NEED PREMIUM", game.Run("wait 0.5", "screen"));
        Assert.Contains("\"WORLD SIZE: BIG\"", game.Click("WORLD SIZE: NORMAL"));

        game.Click("<<");
        game.Click("START");
        // Three clicks on the difficulty button reach PRO, which is offered only with premium.
        for (int i = 0; i < 3; i++)
            game.Click(Regex.Match(game.Screen(), "\"(DIFFICULTY: \\w+)\"").Groups[1].Value);
        Assert.Contains("\"DIFFICULTY: PRO\"", game.Screen());
        IceCore.SaveManager.HelpShown = true;
        game.Click("PLAY!");
        // The premium HUD shows the game-speed image and makes no ad call.
        Assert.Contains("image GamespeedNormalSprite", game.WaitFor("ATTACK:"));
        Assert.DoesNotContain("ShowDefaultAd()", game.Output);
        // Pad Y switches to Fast, and a second press returns to Normal.
        game.Run("stick L 0 0", "wait 0.5", "pad Y", "wait 0.5");
        Assert.Equal(GameSpeed.Fast, IceCore.Game.GameSpeed);
        game.Run("pad Y");
        Assert.Equal(GameSpeed.Normal, IceCore.Game.GameSpeed);
    }

    [Fact]
    public void AdsFollowWeightsAndCounts()
    {
        // Equal weights (the defaults): the provider shown less often so far comes first.
        string data = null;
        // Two runs share one DataPath. With equal weights and both counts at 0, the first run
        // shows the AdMob interstitial, giving counts 1 and 0. The second run, with AdMob ahead,
        // shows UnityAds, giving counts 1 and 1.
        foreach (var (shown, unityCount) in new[] { ("AdMob interstitial", 0), ("UnityAds show", 1) })
        {
            using var game = new TestGame(data);
            data = game.DataPath;
            PlayerPrefs.SetInt("first_ad", 0);   // the first ad, skipped, is MenuTests' first play
            game.Boot();
            IceCore.SaveManager.HelpShown = true;
            game.Click("START");
            game.Click("PLAY!");
            game.WaitFor("ATTACK:");
            Assert.Contains(shown, game.Output);
            Assert.Equal(1, PlayerPrefs.GetInt(AdHandler.AdCountAdmob, 0));
            Assert.Equal(unityCount, PlayerPrefs.GetInt(AdHandler.AdCountUnity, 0));
        }
    }

    [Fact]
    public void AdWeightsDownloadAndNewerTimeStampResetsAdCounts()
    {
        // The repository's stub XML is served, and GameMasterServer is pointed at its URL before
        // each boot.
        string xml = File.ReadAllText(Path.Combine(RepoRoot(), "stubs", "masterserver", "game-masterserver-android.xml"));
        using var server = Serve(xml, out string url);
        string data = null;
        // Both runs preset the AdMob count to 3 and share a DataPath. The first download resets it
        // to 0, while the second keeps the 3.
        foreach (int countsAfter in new[] { 0, 3 })
        {
            using var game = new TestGame(data);
            data = game.DataPath;
            GameMasterServer.instance.masterServerUrl = url;
            PlayerPrefs.SetInt(AdHandler.AdCountAdmob, 3);
            game.Boot();
            // Waits up to a minute of real time for the downloaded flag.
            Assert.True(Until(game, () => GameMasterServer.instance.downloaded));
            // The downloaded weights are stored in PlayerPrefs as 40 and 60.
            Assert.Equal(40f, PlayerPrefs.GetFloat("masterserver_admob", 0));
            Assert.Equal(60f, PlayerPrefs.GetFloat("masterserver_unity", 0));
            // TimeStamp 1 is newer than none stored, but not newer than the 1 stored by the first run.
            Assert.Equal(countsAfter, PlayerPrefs.GetInt(AdHandler.AdCountAdmob, -1));
        }
    }

    [Fact]
    public void AdWeightsWithoutServerKeepTheStoredOnesAndLogTheFailure()
    {
        using var game = new TestGame();
        // The constructor's URL has no listener, so the fetch fails. It logs an exception and an
        // empty received line.
        PlayerPrefs.SetFloat("masterserver_admob", 70);
        game.Boot();
        Assert.True(Until(game, () => game.Output.Contains("Exception:")));
        Assert.Contains("Master Server Received: \n", game.Output);
        Assert.False(GameMasterServer.instance.downloaded);
        // AdMob keeps the 70 preset in PlayerPrefs, and Unity falls back to 50 since nothing is
        // stored for it.
        Assert.Equal(70f, GameMasterServer.instance.AdMob);
        Assert.Equal(50f, GameMasterServer.instance.Unity);
    }

    [Fact]
    public void SignInAndAchievementsReachTheStandIn()
    {
        // No using here: the game is disposed by hand before the second TestGame starts on the
        // same DataPath.
        var game = new TestGame().Boot();
        Assert.False(CloudOnceHandler.instance.IsSignedIn);
        // Opening achievements signs in and stores auto_sign_in as 1.
        game.Click("ACHIEVEMENTS");
        Assert.True(CloudOnceHandler.instance.IsSignedIn);
        Assert.Equal(1, PlayerPrefs.GetInt("auto_sign_in", 0));

        game.StartGame();
        game.EndGame();
        game.Run("wait 16");   // the achievements are checked every 15 s
        // OK then LATER leave the victory screen and the rating prompt for the menu.
        game.Click("OK");
        game.Click("LATER");
        string overlay = game.Click("ACHIEVEMENTS");
        Assert.Contains("Achievement FirstVictory 100% unlocked", overlay);
        // One win of the three needed shows as about 33.3 percent.
        Assert.Contains("Achievement Win3Times 33.3", overlay);
        string data = game.DataPath;
        game.Dispose();

        // The constructor starts the new run signed out. Being signed in after half a second
        // therefore comes from the stored auto_sign_in, with no Boot or click.
        using var next = new TestGame(data);
        next.Run("wait 0.5");
        Assert.True(CloudOnceHandler.instance.IsSignedIn);
    }

    [Fact]
    public void AnalyticsEventsPrintTheirData()
    {
        using var game = new TestGame().Boot();
        Assert.Contains("Analytics initialize premium=False timesPlayed=0", game.Output);
        game.StartGame();
        // Each analytics event prints its fields with their values.
        Assert.Contains("Analytics newGameStarted difficulty=Normal worldSize=Tiny controlMode=Simple loadFromRecent=False firstPlay=False", game.Output);
        game.Key("Escape");
        // GameTime varies from run to run, so the exit line is matched by a pattern.
        Assert.Matches("Analytics gameExited Difficulty=Normal WorldSize=Tiny ControlMode=Simple LoadFromRecent=False FirstPlay=False GameTime=[0-9.]+", game.Click("EXIT"));
    }

    private static int FreePort()
    {
        // Binding port 0 lets the system choose a free port, which is read and then released for
        // Serve to bind.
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
        // A background loop answers every request with the same UTF-8 body, whatever the path.
        // When the listener is disposed, GetContextAsync throws and the loop returns.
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
        // The path only matters to the client, since any path gets the same text.
        url = "http://127.0.0.1:" + port + "/game-masterserver-android.xml";
        return listener;
    }

    /// <summary>Runs half-second waits until the condition holds, for at most a minute of real time.</summary>
    private static bool Until(TestGame game, System.Func<bool> condition)
    {
        // The condition is tested before each wait and once more for the return value, so a
        // condition met on the last wait still counts.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !condition() && clock.Elapsed.TotalSeconds < 60; )
            game.Run("wait 0.5");
        return condition();
    }

    private static string RepoRoot()
    {
        var dir = new DirectoryInfo(System.AppContext.BaseDirectory);
        // Walks up from the folder holding the test binaries until one contains stubs.
        while (!Directory.Exists(Path.Combine(dir.FullName, "stubs")))
            dir = dir.Parent;
        return dir.FullName;
    }
}

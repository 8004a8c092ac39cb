/*
 * Checks the game's rules by booting a TestGame, starting a game through the loading screen, and
 * editing ships, stations or teams directly on IceCore.Game. Each test then advances frames with
 * Run script lines and asserts on the resulting state. Duel is the shared helper for damage
 * ratios. It parks two ships at one spot, runs a short wait, and divides the health lost by the
 * attacker's DamageEvaluated times Time.deltaTime. The sector-grid tests check that GetSector
 * returns distinct cells, and that a ship placed outside the grid leaves the other ships findable.
 * Every test except the SectorManager one relies on the static game state that TestGame's
 * constructor sets up.
 */
using System.Linq;
using Ice;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's rules (issue 5) through the game's own update: a game started as ScreenPlay's
/// loading callback does, frames run by the example's loop, situations set up on the game's objects.
/// </summary>
public class GameRuleTests
{
    [Fact]
    public void TeamAverageShipPositionIsFiniteAndAmongItsShips()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // The wait runs at least one update, so every team has live ships and an
        // AverageShipPosition before the check.
        game.Run("wait 0.1");
        foreach (var team in IceCore.Game.Teams.Where(t => t.ShipCount > 0))
        {
            var ships = IceCore.Game.Ships.Where(s => s.Team == team).ToList();
            // Sums the positions starting from Vector2.zero and divides by the count. For example,
            // ships at (0,0) and (100,0) give (50,0).
            var mean = ships.Aggregate(Vector2.zero, (sum, s) => sum + s.Position) / ships.Count;
            var average = team.AverageShipPosition;
            // A NaN or infinite average also fails here, because its magnitude compared with 50 is
            // false. The 50-unit margin lets the team's own average differ slightly from this
            // plain mean.
            Assert.True((average - mean).magnitude < 50, average.x + "," + average.y + " vs " + mean.x + "," + mean.y);
        }
    }

    [Fact]
    public void AITeamsLeftAloneTakeStations()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // AI teams are those neither player-controlled nor neutral. Their summed StationList
        // counts are the baseline the loop must exceed.
        var ai = IceCore.Game.Teams.Where(t => !t.PlayerControlled && !t.Neutral).ToList();
        int start = ai.Sum(t => t.StationList.Count);
        // The condition is checked before each one-second wait, and the assert runs between
        // checks. The test fails once two minutes of real Stopwatch time have passed, not two
        // minutes of game time.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); ai.Sum(t => t.StationList.Count) <= start; game.Run("wait 1"))
            Assert.True(clock.Elapsed.TotalSeconds < 120, "the AI teams still hold " + start + " stations");
    }

    [Fact]
    public void NeutralShipsHitBigTeamsHarderAndOneStationAIsHitNeutralsHarder()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        var g = IceCore.Game;
        var player = g.PlayerTeam;
        // Two neutral stations go to the player. Together with the player's starting station that
        // makes three, as the assert below requires.
        foreach (var station in g.Stations.Where(s => s.Team.Neutral).Take(2))
            station.Team = player;
        // One short wait lets an update run before StationList is read.
        game.Run("wait 0.1");
        Assert.Equal(3, player.StationList.Count);

        var neutralShip = g.Ships.First(s => s.Team.Neutral && !s.Dead);
        var playerShip = g.Ships.First(s => s.Team == player && !s.Dead);
        // A neutral attacker on a player holding three stations must deal 4 times its plain
        // damage, to two decimal places. Side -1.2 puts the pair 1.2 world radii below the centre.
        Assert.Equal(4f, Duel(game, neutralShip, playerShip, -1.2f), 2);

        // The attacker comes from an AI team holding exactly one station. Its target is a second
        // neutral ship, not the one used above. Side +1.2 places this duel on the opposite side,
        // away from the first pair. It must come out at 1.5 times plain damage.
        var aiShip = g.Ships.First(s => !s.Team.Neutral && !s.Team.PlayerControlled && s.Team.StationList.Count == 1 && !s.Dead);
        neutralShip = g.Ships.First(s => s.Team.Neutral && !s.Dead && s != neutralShip);
        Assert.Equal(1.5f, Duel(game, aiShip, neutralShip, 1.2f), 2);
    }

    [Fact]
    public void OnlyWinsOnWorldsBiggerThanNormalCountAsBigVictories()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        // A win on the default Tiny world raises Victories but not VictoriesBig.
        game.EndGame();
        Assert.Equal(1, IceCore.SaveManager.Victories);
        Assert.Equal(0, IceCore.SaveManager.VictoriesBig);

        // A win on Small raises both counts, to 2 and 1, so Small counts as a big world here while
        // Tiny does not.
        game.StartGame(WorldSize.Small);
        game.EndGame();
        Assert.Equal(2, IceCore.SaveManager.Victories);
        Assert.Equal(1, IceCore.SaveManager.VictoriesBig);
    }

    [Fact]
    public void WaypointOnAStationKeepsItsStationThroughPauseAndResume()
    {
        string dataPath;
        int stationId;
        using (var game = new TestGame().Boot())
        {
            // Advanced mode is used here because the click on a station is expected to add a
            // MoveTarget that points at that station.
            game.StartGame(mode: ControlMode.Advanced);
            dataPath = game.DataPath;
            var station = IceCore.Game.PlayerTeam.StationList[0];
            stationId = station.ID;
            // Converts the station's world position to screen pixels. The values are truncated to
            // ints for the click script line.
            var at = Camera.main.WorldToScreenPoint(station.Position);
            game.Run("click " + (int)at.x + " " + (int)at.y);
            Assert.Contains(IceCore.Game.PlayerTeam.MoveTargets, mt => mt.TargetStation == station);
            game.Run("key Escape", "wait 2");   // the pause screen saves the game after a second
        }
        // The second run reuses the same DataPath, so START then RESUME loads the saved game. The
        // station is matched by ID, because the reference kept from the first run belongs to the
        // earlier game.
        using (var game = new TestGame(dataPath).Boot())
        {
            game.Click("START");
            game.Click("RESUME");
            game.WaitFor("ATTACK:");
            Assert.Contains(IceCore.Game.PlayerTeam.MoveTargets, mt => mt.TargetStation != null && mt.TargetStation.ID == stationId);
        }
    }

    [Fact]
    public void ShipOffTheSectorGridLeavesTheOtherShipsInTheGrid()
    {
        using var game = new TestGame().Boot();
        game.StartGame(WorldSize.Normal);   // HUGE: ships may go 1.3 x 3200 from the centre
        var g = IceCore.Game;
        // Takes the ship at index End - 1 and moves it to y = -4150, outside the grid, as the null
        // check confirms. Position and NextPosition are both set, as in Duel.
        var farShip = g.Ships[g.Ships.End - 1];
        farShip.Position = farShip.NextPosition = new Vector2(0, -4150);
        Assert.Null(g.Sectors.GetSector(farShip.Position));
        // Records every other ship with its position before the frame. The check below therefore
        // looks up the cell each ship started the frame in.
        var others = g.Ships.Take(g.Ships.End - 1).Select(s => (ship: s, at: s.Position)).ToList();

        game.Run("wait 0.02");

        // After one 0.02-second wait, each recorded position's sector must still contain its ship.
        Assert.All(others, o => Assert.True(g.Sectors.GetSector(o.at).Contains(o.ship), "not in the grid: ship " + o.ship.ID));
    }

    [Fact]
    public void SectorGridKeepsCellsOfNeighbouringRowsApart()
    {
        // A SectorManager is built on its own, without a game.
        var sectors = new SectorManager();
        sectors.Initialize();
        // Each pair lies in neighbouring rows, given once by world position and once by cell
        // coordinates. NotSame compares the returned sectors by reference.
        Assert.NotSame(sectors.GetSector(new Vector2(3216, 16)), sectors.GetSector(new Vector2(-880, 48)));
        Assert.NotSame(sectors.GetSector(100, 0), sectors.GetSector(-28, 1));
    }

    [Fact]
    public void ALaserAtAShipWithinFiftyUnitsNeverPointsAway()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        var ship = IceCore.Game.Ships.First(s => s.Team.PlayerControlled);
        var enemy = IceCore.Game.Ships.First(s => s.Team != ship.Team);
        // The enemy sits 30 units along +x from the ship, well inside the fifty-unit range.
        enemy.Position = ship.Position + new Vector2(30, 0);
        ship.EnemyTarget = enemy;
        // VisibleLasers is static on ShipObject, so it is reset before drawing. UpdateUnity is
        // then called directly, without running a frame.
        ShipObject.VisibleLasers = 0;

        ship.ShipObject.UpdateUnity();

        // With the enemy at +x, a beam aimed at it keeps vertex 2's x at zero or above.
        Assert.True(ship.ShipObject.laserMeshFilter.mesh.vertices[2].x >= 0, "the beam points away from the enemy");
    }

    [Fact]
    public void WScrollsTheViewUpAndSDown()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        var camera = IceCore.Game.MyCamera;
        float start = camera.Position.y;
        // Half a second of W must raise the camera's y by more than 50. A full second of S must
        // then bring it more than 100 below that point.
        game.Run("hold W 0.5");
        float up = camera.Position.y;
        game.Run("hold S 1");
        Assert.True(up > start + 50, start + " -> " + up);
        Assert.True(camera.Position.y < up - 100, up + " -> " + camera.Position.y);
    }

    [Fact]
    public void ControllerSettingOffIgnoresAConnectedPad()
    {
        using var game = new TestGame().Boot();
        game.StartGame();
        var input = IceCore.ControllerInput;
        var camera = IceCore.Game.MyCamera;
        float start = camera.Position.y;
        IceCore.SaveManager.DisableController = true;   // CONTROLLER: OFF
        // With the setting off, half a second of left stick must draw no Tunnel crosshair and
        // leave the camera's y unchanged.
        Assert.DoesNotContain("image Tunnel", game.Run("stick L 0 1", "wait 0.5", "screen"));   // no crosshair
        // The pad is seen by the property that ignores settings, but not by
        // HasConnectedController, which follows DisableController.
        Assert.True(input.HasConnectedControllerIgnoreSettings);
        Assert.False(input.HasConnectedController);
        Assert.Equal(start, camera.Position.y);

        IceCore.SaveManager.DisableController = false;  // CONTROLLER: ON: the left stick scrolls
        game.Run("wait 0.5");
        Assert.True(input.HasConnectedController);
        Assert.True(camera.Position.y > start + 50, start + " -> " + camera.Position.y);
        game.Run("stick L 0 0");   // the stand-in's pad keeps its state into the next test
    }

    /// <summary>
    /// Moves the two ships to an empty spot outside the stations (y = side x world radius) where
    /// only the attacker can hit the victim, runs one frame and returns the victim's health loss
    /// as a multiple of the attacker's plain damage.
    /// </summary>
    private static float Duel(TestGame game, Ship attacker, Ship victim, float side)
    {
        // The spot is on the vertical axis. For example, WorldRadius 1000 with side -1.2 gives (0,
        // -1200).
        var spot = new Vector2(0, IceCore.Game.WorldRadius * side);
        // Both ships lose their target positions and get matching Position and NextPosition. The
        // victim sits 10 units to the attacker's right.
        attacker.TargetPosition = victim.TargetPosition = null;
        attacker.Position = attacker.NextPosition = spot;
        victim.Position = victim.NextPosition = spot + new Vector2(10, 0);
        attacker.EnemyTarget = victim;
        float health = victim.Health;
        game.Run("wait 0.02");
        // Divides the health lost by the damage per frame. For example, a loss of 0.4 with
        // DamageEvaluated 5 and deltaTime 0.02 gives 0.4 / 0.1 = 4. Time.deltaTime is read after
        // the run finishes.
        return (health - victim.Health) / (attacker.Team.DamageEvaluated * Time.deltaTime);
    }
}

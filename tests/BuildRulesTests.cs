using System.Linq;
using System.Reflection;
using Ice;
using UnityEngine;
using Xunit;

public class BuildRulesTests
{
    [Fact]
    public void CurvesAreLinearWithTangentsEasedWithoutAndOscillatePastTheLastKey()
    {
        // The values the team upgrade code reads (linear tangents).
        Assert.Equal(2.8f, Balance.AttackCurve.Evaluate(1), 3);
        Assert.Equal(7.5f, Balance.HealthCurve.Evaluate(0.5f), 3);
        Assert.Equal(25f, Balance.HealthCurve.Evaluate(5.5f), 3);
        Assert.Equal(214.8f, Balance.UpgradeLimits.Evaluate(1), 1);
        Assert.Equal(10f, Balance.AttackCurve.Evaluate(12), 3);

        // The crosshair curve: keys added in descending order, no tangents, so it eases between
        // 0.6 at 0 and 0.4 at 0.3 (linear would give 0.55 a quarter of the way).
        var crosshair = (Curve)typeof(InterfaceRenderer)
            .GetField("controllerCrosshairTransparencyCurve", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal(0.56875f, crosshair.Evaluate(0.075f), 4);

        // A tunnel's curve, keys 0..15.2, sampled 100 times up to 32: 16 mirrors back to 14.4 and
        // 30.4 goes forth again to 0.
        IceCore.Random ??= new Ice.Random();
        var renderer = new TunnelRenderer(null);
        var sampled = (PrecomputedCurve)typeof(TunnelRenderer)
            .GetField("precomputedCurve", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(renderer);
        Assert.Equal(sampled.PrecomputedValues[45], sampled.PrecomputedValues[50], 3);
        Assert.Equal(sampled.PrecomputedValues[0], sampled.PrecomputedValues[95], 3);
    }

    [Fact]
    public void GeneratedWorldKeepsStationsApartInsideItAndItsSaveLoadsBack()
    {
        using var game = new TestGame().Boot();
        var world = game.StartGame(WorldSize.Normal);
        var stations = Enumerable.Range(0, world.Stations.Count).Select(i => world.Stations[i].Position).ToList();
        Assert.Equal(Balance.StationCount[WorldSize.Normal] + 1, stations.Count);
        for (int i = 0; i < stations.Count; i++)
        {
            // A station's 300 sphere meets the world sphere and misses every other's 500 sphere.
            Assert.True(stations[i].magnitude <= 3200 + 300, "outside the world: " + stations[i]);
            for (int j = 0; j < i; j++)
                Assert.True((stations[i] - stations[j]).magnitude > 800, "too close: " + stations[i] + " " + stations[j]);
        }

        // Saved as the pause screen does, loaded back as RESUME does.
        world.SaveGameToRecent();
        var loaded = game.StartGame(loadFromRecent: true);
        Assert.Equal(3200f, loaded.WorldBoundingSphere.Radius);
        Assert.Equal(Vector3.zero, loaded.WorldBoundingSphere.Center);
        Assert.Equal(stations, Enumerable.Range(0, loaded.Stations.Count).Select(i => loaded.Stations[i].Position));
        IceCore.EndGame();
    }
}

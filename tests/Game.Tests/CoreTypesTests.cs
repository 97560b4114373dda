using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the small core types that jobs rest on: hex grid arithmetic (ship building),
/// weighted choice (drops, encounters, sector generation, music), the turret lead point, and
/// save version compatibility (Continue on the main menu, loading).
/// </summary>
public class CoreTypesTests
{
    // ---- HexCoordinates: offset cells (odd columns half a row up), cube arithmetic ----

    static HashSet<HexCoordinates> Neighbours(HexCoordinates cell)
    {
        var steps = new[] {
            new HexCoordinates(1, -1, 0), new HexCoordinates(1, 0, -1), new HexCoordinates(0, 1, -1),
            new HexCoordinates(-1, 1, 0), new HexCoordinates(-1, 0, 1), new HexCoordinates(0, -1, 1),
        };
        var result = new HashSet<HexCoordinates>();
        foreach (var step in steps)
        {
            result.Add(cell + step);
        }
        return result;
    }

    [Fact]
    public void Hex_NeighboursOfAnOddColumnCell()
    {
        var expected = new HashSet<HexCoordinates> {
            new HexCoordinates(-3, 3), new HexCoordinates(-3, 1),
            new HexCoordinates(-2, 2), new HexCoordinates(-2, 3),
            new HexCoordinates(-4, 2), new HexCoordinates(-4, 3),
        };
        Assert.Equal(expected, Neighbours(new HexCoordinates(-3, 2)));
    }

    [Fact]
    public void Hex_DistanceCountsSteps()
    {
        var origin = HexCoordinates.Origin;
        Assert.Equal(0, origin.Distance(origin));
        foreach (var n in Neighbours(new HexCoordinates(3, -2)))
        {
            Assert.Equal(1, n.Distance(new HexCoordinates(3, -2)));
        }
        Assert.Equal(4, origin.Distance(new HexCoordinates(0, 4)));
        // Sideways a column climbs half a row for free: (4, 2) is 4 steps away, (4, 3) is 5.
        Assert.Equal(4, origin.Distance(new HexCoordinates(4, 2)));
        Assert.Equal(5, new HexCoordinates(4, 3).Distance(origin));
    }

    // ---- WeightedSelector: weights over a roll in [0, 1) ----

    static Dictionary<string, int> Tally(WeightedSelector<string> selector, int rolls)
    {
        var counts = new Dictionary<string, int>();
        for (int i = 0; i < rolls; i++)
        {
            string chosen = selector.ChooseElement((i + 0.5) / rolls) ?? "nothing";
            counts[chosen] = counts.TryGetValue(chosen, out int n) ? n + 1 : 1;
        }
        return counts;
    }

    [Fact]
    public void Weighted_ChoicesFollowTheFrequencies()
    {
        var selector = new WeightedSelector<string>();
        selector["common"] = 3;
        selector["rare"] = 1;
        var counts = Tally(selector, 4000);
        Assert.Equal(3000, counts["common"]);
        Assert.Equal(1000, counts["rare"]);
    }

    [Fact]
    public void Weighted_DefaultFrequencyIsTheWeightOfNothing()
    {
        var selector = new WeightedSelector<string>();
        selector.SetDefaultFrequency(1);
        selector["drop"] = 1;
        var counts = Tally(selector, 1000);
        Assert.Equal(500, counts["nothing"]);
        Assert.Equal(500, counts["drop"]);
    }

    [Fact]
    public void Weighted_ZeroOrNegativeFrequencyIsNeverChosen()
    {
        var selector = new WeightedSelector<string>();
        selector["never"] = 0;
        selector["only"] = 2;
        selector["negative"] = -1;
        selector["never either"] = 0;
        var counts = Tally(selector, 1000);
        Assert.Single(counts);
        Assert.Equal("only", selector.ChooseElement(0.0));
        // UnityEngine.Random.Range(0f, 1f) can return 1.
        Assert.Equal("only", selector.ChooseElement(1.0));
    }

    [Fact]
    public void Weighted_SettingAnElementAgainReplacesItsFrequency()
    {
        var selector = new WeightedSelector<string>();
        selector["a"] = 5;
        selector["b"] = 1;
        selector["a"] = 0;
        Assert.Single(Tally(selector, 100));
        Assert.Equal("b", selector.ChooseElement(0.1));
    }

    [Fact]
    public void Weighted_NoWeightChoosesNothing()
    {
        Assert.Null(new WeightedSelector<string>().ChooseElement(0.3));
        // Enums (music) get their 0 value.
        var music = new WeightedSelector<MusicState>();
        music.SetDefaultFrequency(0);
        Assert.Equal(MusicState.DEFAULT, music.ChooseElement(0.7));
    }

    // ---- Intercept: lead point for shots that inherit the shooter's velocity ----

    /// <summary>
    /// Fires along (aim - shooter) at shotSpeed plus the shooter's velocity and returns how close
    /// the shot passes to the target.
    /// </summary>
    static float Miss(Vector3 shooter, Vector3 shooterVelocity, float shotSpeed, Vector3 target, Vector3 targetVelocity, Vector3 aim)
    {
        Vector3 shotVelocity = (aim - shooter).normalized * shotSpeed + shooterVelocity;
        float closest = float.MaxValue;
        for (int step = 0; step <= 20000; step++)
        {
            float t = step * 0.001f;
            float gap = Vector3.Distance(shooter + shotVelocity * t, target + targetVelocity * t);
            closest = System.Math.Min(closest, gap);
        }
        return closest;
    }

    [Fact]
    public void Intercept_LeadPointHitsAMovingTarget()
    {
        var shooter = new Vector3(10f, 0f, -5f);
        var shooterVelocity = new Vector3(3f, 0f, 4f);
        var target = new Vector3(110f, 0f, 40f);
        var targetVelocity = new Vector3(-8f, 0f, 15f);

        Vector3 aim = Intercept.FirstOrderIntercept(shooter, shooterVelocity, 50f, target, targetVelocity);

        Assert.True(Miss(shooter, shooterVelocity, 50f, target, targetVelocity, aim) < 0.1f);
        // Aiming straight at the target would miss.
        Assert.True(Miss(shooter, shooterVelocity, 50f, target, targetVelocity, target) > 5f);
    }

    [Fact]
    public void Intercept_UnreachableTargetGivesItsCurrentPosition()
    {
        // Running away faster than the shot flies.
        var target = new Vector3(100f, 0f, 0f);
        Vector3 aim = Intercept.FirstOrderIntercept(Vector3.zero, Vector3.zero, 20f, target, new Vector3(30f, 0f, 0f));
        Assert.Equal(target, aim);
    }

    [Fact]
    public void Intercept_DeltaDegreesIsTheTurnThatFacesTheDirection()
    {
        // ShipAI turns by this angle about up (EngineSystem: Rotate(up * rot)); positive is to the right.
        Transform ship = GameObject.CreatePrefab("turning ship").transform;
        ship.Rotate(Vector3.up * 30f);
        var direction = new Vector3(-1f, 0f, 1f);

        float delta = Intercept.DeltaDegrees(ship, direction);
        Assert.Equal(-75f, delta, 3);

        ship.Rotate(Vector3.up * delta);
        Assert.True(Vector3.Angle(ship.forward, direction) < 0.01f);
    }

    // ---- Version: saves load in the same major.minor ----

    [Fact]
    public void Version_SameMajorMinorIsCompatible()
    {
        Assert.True(Version.IsCompatible("1.4.2", "1.4.0"));
        Assert.True(Version.IsCompatible("1.4", "1.4.7b"));
        Assert.True(Version.IsCompatible("1.04.1", "1.4.1"));
    }

    [Fact]
    public void Version_OtherMajorOrMinorIsNotCompatible()
    {
        Assert.False(Version.IsCompatible("1.4.2", "1.3.9"));
        Assert.False(Version.IsCompatible("2.4.0", "1.4.0"));
    }

    [Fact]
    public void Version_MissingSaveVersionIsNotCompatible()
    {
        Assert.False(Version.IsCompatible("1.4.2", null));
        Assert.False(Version.IsCompatible("1.4.2", ""));
    }
}

/*
 * Checks MathHelper's segment, circle and rotation helpers on small hand-worked cases, and box
 * collision between a HitboxObject and a HurtboxObject. The assembly attribute turns off parallel
 * test runs, so the Match-driven tests, which share Match's static fields and the static
 * InteractableObjectList, never run at once.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MathHelperTests
{
    [Fact]
    public void SegmentsCrossOnlyWithinBothSpansAndNeverWhenParallel()
    {
        Assert.True(MathHelper.LineIntersectsLine(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
        // The lines y = x and y = 3 - x meet at (1.5, 1.5), beyond the end of both segments.
        Assert.False(MathHelper.LineIntersectsLine(new Vector2(0, 0), new Vector2(1, 1), new Vector2(3, 0), new Vector2(2, 1)));
        Assert.False(MathHelper.LineIntersectsLine(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1)));
        Assert.False(MathHelper.LineIntersectsLine(new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 0), new Vector2(3, 0)));
    }

    [Fact]
    public void CircleMeetsSegmentByItsNearestPointButNotAZeroLengthOne()
    {
        // The point of the segment nearest to (1, 1) is (1, 0), at distance 1, so radius 1.1
        // reaches it and 0.9 does not.
        Assert.True(MathHelper.CircleIntersectsLine(new Vector2(1, 1), 1.1f, new Vector2(0, 0), new Vector2(2, 0)));
        Assert.False(MathHelper.CircleIntersectsLine(new Vector2(1, 1), 0.9f, new Vector2(0, 0), new Vector2(2, 0)));
        // Past the segment's end, the nearest point is the endpoint (2, 0), which is 1 away.
        Assert.False(MathHelper.CircleIntersectsLine(new Vector2(3, 0), 0.9f, new Vector2(0, 0), new Vector2(2, 0)));
        Assert.False(MathHelper.CircleIntersectsLine(new Vector2(0, 0), 1, new Vector2(0, 0), new Vector2(0, 0)));
    }

    [Fact]
    public void PointsTurnCounterclockwiseAboutTheOrigin()
    {
        // Turning (2, 1) by 90 degrees counterclockwise about (1, 1) moves its offset (1, 0) to
        // (0, 1), which gives (1, 2).
        Vector2 turned = MathHelper.GetRotatedPoint(new Vector2(2, 1), new Vector2(1, 1), 90);
        Assert.Equal(1, turned.x, 4);
        Assert.Equal(2, turned.y, 4);
    }

    [Fact]
    public void ASmallBoxInsideALongTurnedOneAwayFromItsCentreCollides()
    {
        HitboxObject small = new GameObject("Small").AddComponent<HitboxObject>();
        HurtboxObject beam = new GameObject("Beam").AddComponent<HurtboxObject>();
        small.transform.position = new Vector3(1.5f, 1.5f, 0);
        small.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        beam.transform.localScale = new Vector3(5, 0.4f, 1);
        // Taking the scales as sizes, (1.5, 1.5) lies about 2.12 along the beam's 45-degree axis,
        // inside its half length of 2.5, yet far outside the 0.2 half height of an unturned beam.
        beam.transform.eulerAngles = new Vector3(0, 0, 45);
        Assert.True(small.CollidesWith(beam));
        Assert.True(beam.CollidesWith(small));
    }
}

/*
 * Drives a fresh Level with Engine.Frame, 0.02 s a frame, and checks the cart's hold, waypoint
 * order, loop and stop, its gizmo lines, the seat's rider latch, the one-time door and the 2D
 * zone. MovePlayerTo moves the local player along x and runs one frame, and AssertSideView checks
 * that the side camera, PlayerLook and main camera switch together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, and Level's constructor first drops every object
    /// not flagged DontSave, so each test starts from the same layout.
    /// </summary>
    private readonly Level level = new Level();

    private Vector3 Waypoint(int n) => level.track.GetComponentsInChildren<Transform>(true).Single(t => t.name == $"Waypoint_{n}").position;

    private void MovePlayerTo(float x)
    {
        var position = level.player.transform.position;
        position.x = x;
        level.player.transform.position = position;
        Engine.Frame();
    }

    [Fact]
    public void CartHoldsThenVisitsWaypointsInNumericOrderFacingThePathAndRearmsThePause()
    {
        var imported = level.cart.transform.rotation;
        var path = new List<Vector3>();
        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Frame();
            path.Add(level.cart.transform.position);
            // Frames 0 to 24 are the 25 frames of the 0.5 s start delay at 0.02 s each, so the
            // cart must still sit at Waypoint_0 with its imported rotation.
            if (frame == 24)
                Assert.True(level.cart.transform.rotation == imported);
            if (frame == 50)
                Assert.True(level.cart.transform.rotation == Quaternion.LookRotation(new Vector3(1, 0, 0), Vector3.up) * Quaternion.Euler(level.cart.meshEulerOffset));
        }

        Assert.Equal(Waypoint(0), path[24]);
        Assert.Equal(0.08f, Vector3.Distance(path[49], path[50]), 4);
        var stops = path.Where(new[] { 0, 1, 2, 10 }.Select(Waypoint).Contains).ToList();
        // Collapsing repeated positions leaves the visit order: 0, 1, 2, 10 by number rather than
        // by child order, then 0 again as the cart loops.
        Assert.Equal(new[] { 0, 1, 2, 10, 0 }.Select(Waypoint), stops.Where((p, i) => i == 0 || !p.Equals(stops[i - 1])).Take(5));
        // The range of frames spent at Waypoint_10 brackets the 25 frames of a 0.5 s pause, which
        // shows the pause is held again at the end of the lap; the range allows for the arrival
        // frame.
        Assert.InRange(stops.Count(p => p.Equals(Waypoint(10))), 24, 27);
    }

    [Fact]
    public void WithLoopOffTheCartDisablesItselfAtTheLastWaypoint()
    {
        level.cart.loop = false;
        for (int frame = 0; frame < 300; frame++)
            Engine.Frame();

        Assert.False(level.cart.enabled);
        Assert.Equal(Waypoint(10), level.cart.transform.position);
    }

    [Fact]
    public void GizmosLinkTheOrderedWaypointsInCyanAndNothingWithoutARoot()
    {
        // ToList copies the lines, because DrawGizmos hands back the shared Gizmos.lines list,
        // which the next call clears.
        var lines = Engine.DrawGizmos().ToList();
        level.cart.waypointRoot = null;

        Assert.Equal(new[] { (0, 1), (1, 2), (2, 10) }.Select(l => (Waypoint(l.Item1), Waypoint(l.Item2), Color.cyan)), lines);
        Assert.Empty(Engine.DrawGizmos());
    }

    [Fact]
    public void SeatLatchesTheRiderIntoTumbleAndCarriesItWithTheCart()
    {
        for (int frame = 0; frame < 200; frame++)
        {
            Engine.Frame();
            Assert.InRange(Vector3.Distance(level.rider.transform.position, level.seat.seatPoint.position), 0, 0.6f);
        }

        Assert.True(level.rider.tumble.isTumbling);
        Assert.True(level.rider.fallDamageResetTimer > 0);
        Assert.Equal(Waypoint(10), level.cart.transform.position);
    }

    [Theory]
    [InlineData(false, 0.5f, "Rider")]
    [InlineData(true, 0.5f, "Second")]
    [InlineData(true, 1.1f, null)]
    public void SeatLatchesOnlyTheFirstEnabledPlayerInReach(bool riderDisabled, float secondOffset, string latched)
    {
        level.rider.isDisabled = riderDisabled;
        // Offset 0.5 puts the second player as far from the seat as the rider starts, 0.5 away,
        // while 1.1 puts it out of reach.
        var second = level.AddPlayer("Second", level.seat.seatPoint.position + new Vector3(0, 0, secondOffset));

        Engine.Frame();

        Assert.Equal(latched, new[] { level.rider, second }.SingleOrDefault(p => p.tumble.isTumbling)?.name);
    }

    [Fact]
    public void DoorTriggerIsSetOnceAndNotForADisabledPlayer()
    {
        level.player.isDisabled = true;
        MovePlayerTo(0);
        Assert.Empty(level.door.triggersSet);

        level.player.isDisabled = false;
        MovePlayerTo(0);
        MovePlayerTo(-10);
        MovePlayerTo(0);

        Assert.Equal(new[] { "Open" }, level.door.triggersSet);
    }

    [Fact]
    public void ZoneSwitchesTheLocalPlayerToTheSideViewAndBackOnlyPastRadiusPlusOne()
    {
        MovePlayerTo(7);
        AssertSideView(true);
        // Entering the zone moves the player from z = 20.3 to the zone's lockZ of 20 and turns it
        // to yaw 90.
        Assert.Equal(20, level.player.transform.position.z);
        Assert.Equal(90, level.player.transform.eulerAngles.y, 3);

        // The zone stands at x = 10, so 14.9 is 4.9 away and keeps the side view, while 15.1 is
        // 5.1 away and ends it.
        MovePlayerTo(14.9f);
        AssertSideView(true);

        MovePlayerTo(15.1f);
        AssertSideView(false);
    }

    [Fact]
    public void ZoneIgnoresARemotePlayer()
    {
        level.player.photonView.IsMine = false;
        MovePlayerTo(10);
        AssertSideView(false);
    }

    private void AssertSideView(bool on)
    {
        Assert.Equal(on, level.sideCam.enabled);
        Assert.Equal(!on, level.look.enabled);
        Assert.Equal(!on, level.camera.gameObject.activeSelf);
        Assert.True(level.player.gameObject.activeInHierarchy);
    }
}

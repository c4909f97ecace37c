/*
 * Builds the host's scene afresh for each test, since xUnit makes a new instance per test and the
 * field initializer calls BuildScene. It then steps Engine.Frame with chosen held keys and checks
 * the camera, the local player's position, the other player's outside force, the spawned bounce
 * zones and the dash particle count. The engine state is static, so that reset is what keeps the
 * tests apart.
 */
using Mirror;
using UnityEngine;
using Xunit;

// One class: the stand-in engine's state is static, so the tests never run side by side.
public class JobTests
{
    GameObject[] scene = Host.BuildScene();
    Transform camera => scene[0].transform;
    Transform local => scene[1].transform;
    PlayerScript Script(int i) => scene[i].GetComponent<PlayerScript>();

    /// <summary>
    /// Holds the same keys for every one of count frames; with none given, no key is held.
    /// </summary>
    static void Frames(int count, params string[] keys)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(keys);
        }
    }

    [Fact]
    public void CameraFollowsPlayersAverageWithOffset()
    {
        Frames(1);
        Assert.Equal("(5.50, 1.00, -10.00)", camera.position.ToString());
    }

    [Fact]
    public void CameraStaysPutWithNoPlayers()
    {
        // With no object tagged Player, the camera keeps its built position.
        scene[1].tag = scene[2].tag = "Untagged";
        Frames(1);
        Assert.Equal("(0.00, 0.00, -10.00)", camera.position.ToString());
    }

    [Fact]
    public void WalkMovesOnlyTheLocalPlayer()
    {
        Frames(5, "d");
        Assert.Equal("(1.00, 0.00, 2.03)", local.position.ToString());
        Assert.Equal(11f, scene[2].transform.position.x);
    }

    [Fact]
    public void TwoJumpsBeforeLandingThenLands()
    {
        float top = 0;
        for (int i = 0; i < 60; i++)
        {
            Frames(1, "space");
            top = System.Math.Max(top, local.position.y);
        }
        Assert.InRange(top, 8.3f, 8.5f);
        Frames(40);
        Assert.Equal(0f, local.position.y);
    }

    [Fact]
    public void DoubleTapDashesAndSpawnsABounceZone()
    {
        // Pressed, released, pressed: GetKeyDown is true in frames 1 and 3 only, as it compares
        // with the previous frame's keys.
        Frames(1, "d");
        Frames(1);
        Frames(1, "d");
        Frames(10);
        Assert.Equal(0.2f, local.position.x, 3);
        Frames(12);
        Assert.Equal(10.2f, local.position.x, 3);
        GameObject zone = Assert.Single(NetworkServer.spawned);
        Assert.Equal(local.position, zone.transform.position);
        Frames(1, "d");
        Assert.Equal(15, Script(1).dashEffect.emitted);
    }

    [Fact]
    public void SecondTapAfterTwoSecondsDoesNotDash()
    {
        Frames(1, "d");
        // The second tap comes 102 frames after the first, which is 2.04 s at 0.02 s a frame.
        Frames(101);
        Frames(1, "d");
        Assert.Equal(0, Script(1).dashEffect.emitted);
    }

    [Fact]
    public void BounceZonePushesAwayThenDecaysAndGoes()
    {
        // As the server does for the other player's dash.
        GameObject zone = Object.Instantiate(Script(1).bz, new Vector3(-1, 0, 2.033f), default);
        Frames(1);
        Assert.Equal(new Vector3(2, 0, 0), Script(1).outsideForce);
        Assert.Equal(2f, local.position.x, 3);
        Frames(1);
        Assert.Equal(2 / 1.2f, Script(1).outsideForce.x, 4);
        Frames(4);
        Assert.DoesNotContain(zone, Engine.objects);
        Frames(8);
        Assert.Equal(Vector3.zero, Script(1).outsideForce);
    }

    [Fact]
    public void RunningIntoTheBoundaryRespawns()
    {
        Frames(20, "a");
        Frames(30);
        Assert.Equal(new Vector3(0, 0, 2.033f), local.position);
    }
}

/*
 * Checks the player bike against the scene built by Play: bike choice and sound, the reset at
 * start, engine, gears and steering, wheelies, track tiles and props, traffic placement, health
 * and crashes, and the input filters. Most tests build the scene, set input or move the bike or
 * truck directly, run time with Scene.Run, then read the game's private fields through Play.Get.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlayerBikeTests
{
    [Fact]
    public void OnlyTheChosenBikeStaysActiveAndTheSoundPrefPausesAudio()
    {
        Play.Build("HarleyVRodRed");
        PlayerPrefs.SetInt("sound", 1);
        Play.Frame();
        // GameObject.Find returns only active objects, so just the chosen bike is found.
        Assert.Equal(new[] { "HarleyVRodRed" }, Scene.Bikes.Where(b => GameObject.Find(b) != null));
        Assert.False(AudioListener.pause);
        Play.Build();
        Play.Frame();
        // The new build has a fresh prefs file with no "sound" key, and audio is then paused.
        Assert.True(AudioListener.pause);
    }

    [Fact]
    public void StartResetsTheRunHidesTheRagdollAndPoolsTraffic()
    {
        Play.Build();
        GameControl.score = 7;
        Play.Frame();
        // The first frame resets the run, clearing the score set to 7.
        Assert.Equal(0, GameControl.score);
        GameObject ragdoll = Play.Get<GameObject>(Play.Bike, "Ragdoll");
        Assert.Equal("HayabusaRagdoll(Clone)", ragdoll.name);
        Assert.False(ragdoll.activeSelf);
        // Each pool of vehicles sits in a field named like its script pool with "InstanceScripts"
        // changed to "Instances", such as BikeInstances1, and each holds 50 inactive vehicles.
        Transform[][] pools = Play.Pools.Select(p => Play.Get<Transform[]>(Play.Bike, p.Replace("InstanceScripts", "Instances"))).ToArray();
        Assert.All(pools, pool => Assert.Equal(50, pool.Count(v => !v.gameObject.activeSelf)));
    }

    [Fact]
    public void TheEngineSettlesNearTheSpeedLimitShiftingUpAndTurningTheWheels()
    {
        Play.Build();
        Scene.Run(18);
        // After 18 s the speed is within 3 below and 2 above the limit, in gear index 1, with the
        // engine pitch raised.
        Assert.InRange(Scene.Bike.GetComponent<Rigidbody>().velocity.magnitude, GameControl.Speed - 3, GameControl.Speed + 2);
        Assert.Equal(1, Play.Get<int>(Play.Bike, "CurrentGear"));
        Assert.InRange(Scene.Bike.GetComponent<AudioSource>().pitch, 1.2f, 2);
        Assert.NotEqual(Quaternion.identity, Scene.Bike.transform.Find("hayabusa_frontwheel/hayabusa_backwheel/tyre_b").localRotation);
    }

    [Fact]
    public void ShiftGearsTakesTheLowestGearUnderMaxAndTheHighestOverMin()
    {
        Engine.Reset();
        var bike = new GameObject("bike").AddComponent<PlayerBike_Script>();
        bike.GearRatio = new[] { 4f, 2f, 1f };
        bike.RearWheel = new GameObject("wheel").AddComponent<WheelCollider>();
        // EngineRPM is private and the stub's rpm setter is internal, so both are set by
        // reflection before ShiftGears runs.
        int Shift(float engineRpm, float wheelRpm)
        {
            typeof(PlayerBike_Script).GetField("EngineRPM", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bike, engineRpm);
            typeof(WheelCollider).GetProperty("rpm").SetValue(bike.RearWheel, wheelRpm);
            bike.ShiftGears();
            return Play.Get<int>(bike, "CurrentGear");
        }
        // Each call keeps the gear the last one left, so these four cases must run in this order.
        Assert.Equal(1, Shift(6000, 2000));
        Assert.Equal(1, Shift(6000, 7000));
        Assert.Equal(1, Shift(3000, 500));
        Assert.Equal(0, Shift(3000, 1000));
    }

    [Fact]
    public void SteeringTurnsTheFrontWheelLeansTheBikeAndCrossesLanes()
    {
        Play.Build();
        Scene.Run(3);
        Input.SetAxis("Horizontal", 1);
        Scene.Run(0.5f);
        // Full steering input gives a steer angle of 2.2, and a tilt of -0.5 gives -0.5 × 2.2 =
        // -1.1.
        Assert.Equal(2.2f, Play.Bike.FrontWheel.steerAngle, 3);
        // Euler angles run from 0 to 360, so 300 to 340 is a lean of 20 to 60 degrees to one side.
        Assert.InRange(Scene.Bike.transform.eulerAngles.z, 300, 340);
        // The bike was at x 250, so this shows it has moved across.
        Assert.True(Scene.Bike.transform.position.x > 250.05f);
        Input.acceleration = new Vector3(-0.5f, 0, 0);
        Play.Frame();
        Assert.Equal(-1.1f, Play.Bike.FrontWheel.steerAngle, 3);
    }

    [Fact]
    public void HardBackwardTiltStartsTheWheelieOrTheStunt()
    {
        Play.Build();
        // A backward tilt of -1 starts a wheelie on the Hayabusa, with clips at speed 0.2 and the
        // front tyre tipped to 350 degrees and held there.
        Input.acceleration = new Vector3(0, -1, 0);
        Play.Frame();
        Animation bike = Scene.Bike.GetComponent<Animation>();
        Transform tyre = Scene.Bike.transform.Find("hayabusa_frontwheel/hayabusa_backwheel/handle/tyre_f");
        Assert.True(bike.IsPlaying("RearWheeling"));
        Assert.All(bike.Cast<AnimationState>(), s => Assert.Equal(0.2f, s.speed));
        Assert.False(tyre.gameObject.GetComponent<WheelAlignment_Script>().enabled);
        Assert.Equal(350, tyre.localRotation.eulerAngles.x, 1);
        Quaternion tipped = tyre.localRotation;
        Scene.Run(1);
        Assert.Equal(tipped, tyre.localRotation);

        Play.Build("HarleyVRodDef");
        Input.acceleration = new Vector3(0, -1, 0);
        Play.Frame();
        Animation rider = Scene.Bike.transform.Find("character").animation;
        // The HarleyVRodDef bike plays Stunt on its rider instead, with clips at speed 0.3.
        Assert.True(rider.IsPlaying("Stunt"));
        Assert.All(rider.Cast<AnimationState>(), s => Assert.Equal(0.3f, s.speed));
    }

    [Fact]
    public void EnteringATileMovesAnotherTileAndAPropBeyondIt()
    {
        Play.Stand();
        Scene.Bike.transform.position = new Vector3(250, -39.98f, 2194.4f + 120);
        Play.Frame();
        // Entering the tile at 2194.4 moves HighwayTile1 on to 3291.6, and one prop goes to 3301
        // beyond it.
        Assert.Equal(3291.6f, GameObject.Find("HighwayTile1").transform.position.z, 2);
        Assert.Equal("HighwayTile1", GameControl.ActiveTrack);
        Assert.Single(Props(), p => p.position.z == 3301);
    }

    /// <summary>
    /// Reads the eight prop transforms from the bike's private fields.
    /// </summary>
    static Transform[] Props() => new[] { "TmBridge", "TmBanner", "TmSpeedLimit", "TmSpeedLimitRight", "TmMooseWarning", "TmMooseWarningRight", "TmWoodFences", "TmWoodFencesRight" }
        .Select(p => Play.Get<Transform>(Play.Bike, p)).ToArray();

    [Fact]
    public void AtSpeedTrafficIsPlacedAheadInItsLane()
    {
        Play.Build();
        Play.Frame();
        // Speed is set straight on the body, along z, so traffic is spawned as if the bike were at
        // speed.
        Scene.Bike.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 130);
        Scene.Run(4.1f);
        AccordAIScript placed = Assert.Single(Play.Traffic(), v => v.carPosition != CarDirection.Static);
        Vector3 at = placed.transform.position;
        Assert.InRange(at.z - Scene.Bike.transform.position.z, 550, 601);
        // A vehicle at x 241.9849 must not face Left; otherwise it must be at 258.6216 and face
        // Left.
        Assert.True(at.x == 241.9849f ? placed.carPosition != CarDirection.Left : at.x == 258.6216f && placed.carPosition == CarDirection.Left);
    }

    [Fact]
    public void ParkedVehiclesStandOnARoadEdgeAhead()
    {
        Play.Build();
        Play.Frame();
        Scene.Bike.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 130);
        Scene.Run(2.5f);
        AccordAIScript parked = Assert.Single(Play.Traffic());
        Assert.Equal(CarDirection.Static, parked.carPosition);
        Assert.Contains(parked.transform.position.x, new[] { 229f, 268f });
        // The parked vehicle stands at x 229 or 268, 250 to 300 units ahead of the bike.
        Assert.InRange(parked.transform.position.z - Scene.Bike.transform.position.z, 250, 300);
    }

    [Fact]
    public void TrafficHitsCostHealthWithAPauseAndTheEighthCrashes()
    {
        Play.Stand();
        Scene.Run(3);
        for (int hit = 1; hit <= 8; hit++)
        {
            Assert.False(Play.Crashed);
            for (int again = 0; again < 2; again++)
            {
                // The truck is moved 50 units ahead first, so the next overlap is a new contact,
                // since the physics stub reports only new overlaps.
                Scene.Truck.transform.position = Scene.Bike.transform.position + new Vector3(0, 0, 50);
                Play.Frame();
                Scene.Truck.transform.position = Scene.Bike.transform.position;
                Play.Frame();
            }
            // Two contacts per round cost only one of the eight green dots, so the second one,
            // falling in the pause, costs nothing; the eighth round crashes.
            if (hit < 8) Assert.Equal(8 - hit, Play.Drawn("DotGreen"));
            Scene.Run(3.05f);
        }
        Assert.True(Play.Crashed);
    }

    [Fact]
    public void ASideBarrierCrashesAtOnce()
    {
        Play.Stand();
        Play.Crash();
        Assert.True(Play.Crashed);
    }

    [Fact]
    public void TwoAndAHalfSecondsBelowTheRoadCrashTheBike()
    {
        Play.Stand();
        // At y -42 the bike is below the road; it has not crashed after 2.4 s but has by 2.55 s.
        Scene.Bike.transform.position = new Vector3(250, -42, 0);
        Scene.Run(2.4f);
        Assert.False(Play.Crashed);
        Scene.Run(0.15f);
        Assert.True(Play.Crashed);
    }

    [Fact]
    public void TheHealthBarShowsADotATenAndHidesWhilePaused()
    {
        Play.Build();
        Play.Frame();
        Assert.Equal(8, Play.Drawn("DotGreen"));
        Assert.Equal(1, Play.Drawn("HealtBarBG"));
        PlayerPrefs.SetInt("isPaused", 1);
        Play.Frame();
        // With the isPaused pref at 1, neither the dots nor the bar background are drawn.
        Assert.Equal(0, Play.Drawn("DotGreen") + Play.Drawn("HealtBarBG"));
    }

    [Fact]
    public void ACrashThrowsTheRiderAsARagdollAndTheCameraFollowsIt()
    {
        Play.Build();
        Scene.Run(5);
        Vector3 velocity = Scene.Bike.GetComponent<Rigidbody>().velocity;
        CameraSmoothFollow camera = GameObject.Find("Camera").GetComponent<CameraSmoothFollow>();
        Play.Crash();
        GameObject ragdoll = GameObject.Find("HayabusaRagdoll(Clone)");
        Transform rider = Scene.Bike.transform.Find("character");
        Assert.Equal(rider.position.z, ragdoll.transform.position.z, 3);
        // The ragdoll starts at the rider's z with half the bike's forward speed; the rider is
        // hidden and the camera is set loose to follow the ragdoll.
        Assert.Equal(velocity.z / 2, ragdoll.GetComponentsInChildren(typeof(Rigidbody)).Cast<Rigidbody>().Single().velocity.z, 3);
        Assert.False(rider.gameObject.activeSelf);
        Assert.Equal("crash", Scene.Bike.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Null(camera.transform.parent);
        Assert.Same(ragdoll.transform, camera.target);
        Assert.Null(Scene.Bike.GetComponent<PlayerBike_Script>());
        // The bike loses its PlayerBike_Script and gets an upward speed of about 2.
        Assert.InRange(Scene.Bike.GetComponent<Rigidbody>().velocity.y, 1.9f, 2.1f);
        Assert.True(Play.Crashed);
    }

    [Fact]
    public void FiltersBlendTowardTheReading()
    {
        Play.Build();
        Play.Frame();
        Input.acceleration = new Vector3(0.6f, 0, 0);
        Assert.Equal(0.01f, Play.Bike.LowPassFilterAccelerometer().x, 4);
        Vector3 target = new Vector3(1, 1, 1);
        // With the flag false, blending 0 toward 1 by 0.25 gives 0.25; with it true the result is
        // the target itself.
        Assert.Equal(0.25f, Play.Bike.lowPassFilter(target, Vector3.zero, 0.25f, false).y, 4);
        Assert.Equal(1f, Play.Bike.lowPassFilter(target, Vector3.zero, 0.25f, true).z, 4);
    }
}

/*
 * Checks the effect, missile, shot, drone and reserve-event behaviour of the Player through the
 * same scripted scene. Each test rebuilds it, may first change a component or prefab field, runs
 * commands and steps, and then counts clones by name or reads their transforms. Counts going to
 * zero after extra steps show timed destruction, and text output carries sound and error lines.
 */
using System.Linq;
using PELRIZO;
using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void SpawnEffectPlacesEachEffectOfThePresetAtItsPoint()
    {
        Scene.Build();
        // Entry 3 is changed so the spawned missile's offset, rotation and scale can be checked
        // against these values.
        EffectManager.EffectData homing = Scene.Get<EffectManager>("Player").effects[3];
        homing.offsetposition = new Vector3(0, 1, 0);
        homing.adjustrotate = new Vector3(0, 90, 0);
        homing.scale = 2;
        // An effect name that matches no effect is skipped.
        Scene.Get<EffectManager>("Player").effectpresets[3].effectNames = new[] { "Shot", "Nothing", "Homing" };
        // The assertions rely on Barrage being preset 3. The Shot lands on Muzzle unparented, and
        // the Homing missile lands 1 unit above Backpack, turned 90 degrees and at scale 2.
        Scene.Run("step", "call Player SpawnEffect Barrage");
        GameObject shot = Scene.Find("Shot(Clone)"), missile = Scene.Find("Missile(Clone)");
        Assert.Null(shot.transform.parent);
        Assert.Equal(Scene.Position("Muzzle"), shot.transform.position);
        Assert.Equal(Scene.Position("Backpack") + new Vector3(0, 1, 0), missile.transform.position);
        Assert.Equal(90f, missile.transform.rotation.eulerAngles.y, 1);
        Assert.Equal(2f, missile.transform.localScale.x);
    }

    [Fact]
    public void StockedEffectsStayUnderTheirPointUntilRemovedByIdOrAll()
    {
        Scene.Build();
        // The thruster is stocked under Backpack with id 5, and Jump is spawned alongside it.
        Scene.Run("step", "call Player SpawnandStockEfect Thruster 5", "call Player SpawnEffect Jump", "step");
        Assert.Equal(Scene.Find("Backpack").transform, Scene.Find("ThrusterFlame(Clone)").transform.parent);
        Scene.Run("call Player RemoveEffectsbyID 5", "step");
        Assert.Equal(0, Scene.Count("ThrusterFlame(Clone)"));
        // Removing id 5 must take only the thruster; RemoveEffects then clears the JumpFlame too.
        Assert.Equal(1, Scene.Count("JumpFlame(Clone)"));
        Scene.Run("call Player RemoveEffects", "step");
        Assert.Equal(0, Scene.Count("JumpFlame(Clone)"));
        int before = Host.Objects.Count;
        Assert.Contains("is not exist", Scene.Run("call Player SpawnEffect Nothing"));
        // An unknown name must log an error and leave the object count as it was.
        Assert.Equal(before, Host.Objects.Count);
    }

    [Fact]
    public void MissilesLeaveFromTheLastLaunchPointFirstWithTheirSoundHomingOnTheTarget()
    {
        Scene.Build();
        // Three steps let the target be found first, so the missile has a homing target.
        Scene.Run("step 3");
        string first = Scene.Run("call Player StartLaunch", "step 6");
        GameObject missile = Scene.Find("Missile(Clone)");
        Assert.Equal(1, Scene.Count("Missile(Clone)"));
        Assert.Contains("[sound] LaunchSound(Clone)", first);
        Assert.Equal(Scene.Find("Target").transform, missile.GetComponent<SampleHoming>().target);
        // The first missile must leave from the positive x side. One missile exists after 6 steps
        // and a second after 7 more, 13 in all.
        Assert.True(missile.transform.position.x > 0);
        Scene.Run("step 7");
        Assert.Equal(2, Scene.Count("Missile(Clone)"));
    }

    [Fact]
    public void NoMissileLeavesWhilePaused()
    {
        Scene.Build();
        // A launch asked for while paused must be dropped, not held: 20 unpaused steps later there
        // is still no missile.
        Scene.Run("step", "call Player SetPause true", "step", "call Player StartLaunch", "call Player SetPause false", "step 20");
        Assert.Equal(0, Scene.Count("Missile(Clone)"));
    }

    [Fact]
    public void AMissileHitsItsTargetWithASparkAndIsGone()
    {
        Scene.Build();
        Scene.Run("step 3");
        string hit = Scene.Run("call Player StartLaunch", "step 60");
        Assert.Equal(0, Scene.Count("Missile(Clone)"));
        // Within 60 steps both missiles must be gone, leaving two sparks that play spark1 or
        // spark2 and vanish within another 60 steps.
        Assert.Equal(2, Scene.Count("Spark(Clone)"));
        Assert.Matches(@"\[sound\] Spark\(Clone\): spark[12]", hit);
        Scene.Run("step 60");
        Assert.Equal(0, Scene.Count("Spark(Clone)"));
    }

    [Fact]
    public void AMissileWithinItsHitDistanceIsGoneBeforeItTouches()
    {
        Scene.Build();
        // The change is made on the prefab, so every later clone has a hit distance of 2. Missiles
        // must then vanish with no spark.
        Scene.Get<MissileLauncher>("Player").MissilePrefab.GetComponent<SampleHoming>().hitDistance = 2;
        Scene.Run("step 3", "call Player StartLaunch", "step 60");
        Assert.Equal(0, Scene.Count("Missile(Clone)"));
        Assert.Equal(0, Scene.Count("Spark(Clone)"));
    }

    [Fact]
    public void WithNoTargetAMissileFliesStraightUntilItsLifetimeEnds()
    {
        Scene.Build();
        Scene.Find("Target").SetActive(false);
        Scene.Run("step", "call Player StartLaunch", "step 6");
        Transform missile = Scene.Find("Missile(Clone)").transform;
        Vector3 start = missile.position;
        Scene.Run("step 100");
        // With the target inactive, the missile must hold its x to three decimals while gaining
        // more than 20 on z. It must be gone after another 160 steps.
        Assert.Equal(start.x, missile.position.x, 3);
        Assert.True(missile.position.z > start.z + 20);
        Scene.Run("step 160");
        Assert.Equal(0, Scene.Count("Missile(Clone)"));
    }

    [Fact]
    public void AShotFliesTowardItsDestinationAndEndsAtItsMaximumDistance()
    {
        Scene.Build();
        Scene.Run("step", "call Player SpawnEffect Shot", "step 30");
        Transform shot = Scene.Find("Shot(Clone)").transform;
        Vector3 toAim = (Scene.Position("IKactiver_CameraTargetAdjust") - Scene.Position("Muzzle")).normalized;
        // After 30 steps the shot must head toward the adjust point to within about 2.6 degrees.
        // Forty more steps must take it past its maximum distance.
        Assert.True(Vector3.Dot(shot.forward, toAim) > 0.999f);
        Scene.Run("step 40");
        Assert.Equal(0, Scene.Count("Shot(Clone)"));
    }

    [Fact]
    public void AShotIntoAnObstacleMakesSmokeThatGoesAfterItsTime()
    {
        Scene.Build();
        // The wall is moved into the shot's path, so within 20 steps the shot must end in one
        // smoke and no spark.
        Scene.Find("Wall").transform.position = new Vector3(0.3f, 1.5f, 6);
        Scene.Run("step", "call Player SpawnEffect Shot", "step 20");
        Assert.Equal(0, Scene.Count("Shot(Clone)"));
        Assert.Equal(1, Scene.Count("Smoke(Clone)"));
        Assert.Equal(0, Scene.Count("Spark(Clone)"));
        Scene.Run("step 60");
        Assert.Equal(0, Scene.Count("Smoke(Clone)"));
    }

    [Fact]
    public void AShotPassesThroughATargetBeforeItsHitTimer()
    {
        Scene.Build();
        Scene.Run("step");
        // A target 1 unit ahead of the muzzle must neither stop the shot nor spark within 10
        // steps.
        Scene.Find("Target").transform.position = Scene.Position("Muzzle") + new Vector3(0, 0, 1);
        Scene.Run("call Player SpawnEffect Shot", "step 10");
        Assert.Equal(0, Scene.Count("Spark(Clone)"));
        Assert.Equal(1, Scene.Count("Shot(Clone)"));
    }

    [Fact]
    public void DustIsDestroyedAfterItsTimeAndSlideMarksHide()
    {
        Scene.Build();
        // The MovePad is pressed 100 px above the point where it is later released, raising dust
        // within 8 steps.
        Scene.Run("step", "key Q", "step", "pointer down MovePad 200 260", "step 8");
        Assert.True(Scene.Count("Dust(Clone)") > 0);
        Scene.Run("pointer up MovePad 200 160", "step 20");
        Assert.Equal(0, Scene.Count("Dust(Clone)"));
        Scene.Run("key LeftControl", "step 2");
        GameObject mark = Scene.Find("SlideMark(Clone)");
        Scene.Run("step 30");
        Assert.False(mark.activeSelf);
        // Unity's Object bool test is false for a destroyed object, so the mark must be hidden but
        // still exist.
        Assert.True(mark);
    }

    [Theory]
    [InlineData(1f, 45, 60)]
    [InlineData(0f, 2, 12)]
    public void ALaunchSoundIsDestroyedAfterItsTimeAndNoTimeBecomesATenth(float time, int alive, int gone)
    {
        Scene.Build();
        Scene.Get<MissileLauncher>("Player").launchEffectPrefab.GetComponent<DestroyDelay>().DestroyTime = time;
        Scene.Run("step", "call Player StartLaunch");
        // Counting starts from the sound's first appearance. The loop never ends if no sound
        // appears.
        while (Scene.Count("LaunchSound(Clone)") == 0) { Scene.Run("step"); }
        Scene.Run("step " + alive);
        Assert.True(Scene.Count("LaunchSound(Clone)") > 0);
        Scene.Run("step " + (gone - alive));
        // With 1 second the sound must outlive 45 steps and be gone by 60. With 0 it must outlive
        // 2 and be gone by 12, which fits a tenth of a second at the same step rate.
        Assert.Equal(0, Scene.Count("LaunchSound(Clone)"));
    }

    [Fact]
    public void DronesFlyThroughTheirWaypointsAndComeBackUnderTheirBase()
    {
        Scene.Build();
        Transform drone = Scene.Find("Drone1").transform, basePoint = Scene.Find("Drone1Base").transform;
        Scene.Run("step 3", "key Keypad8", "step");
        Assert.Null(drone.parent);
        Assert.True(Scene.Find("Drone1Light").activeSelf);
        // Keypad8 must release the drone from its base, light it and give its first waypoint the
        // Target.
        Assert.Equal(Scene.Find("Target").transform, Scene.Read<System.Collections.Generic.List<DroneWaypointMover.Waypoint>>(drone.GetComponent<DroneWaypointMover>(), "waypoints")[0].target);
        Scene.Run("step 30");
        Assert.True(Scene.Count("Shot(Clone)") >= 2);
        Scene.Run("step 200");
        // After 200 more steps the drone must be back under its base at local zero with its light
        // off.
        Assert.Equal(basePoint, drone.parent);
        Assert.Equal(Vector3.zero, drone.localPosition);
        Assert.False(Scene.Find("Drone1Light").activeSelf);
    }

    [Fact]
    public void StopDronesStopsThemWhereTheyAre()
    {
        Scene.Build();
        Transform drone = Scene.Find("Drone1").transform;
        Scene.Run("step", "call Player ExeDrones", "step 10", "call Player StopDrones", "step");
        Vector3 stopped = drone.position;
        Scene.Run("step 30");
        // Once stopped, the drone must keep exactly the same position for 30 steps and stay
        // unparented.
        Assert.Equal(stopped, drone.position);
        Assert.Null(drone.parent);
    }

    [Fact]
    public void ReserveEventsRunByIdIgnoreOthersAndNothingRunsWhilePaused()
    {
        Scene.Build();
        Scene.Run("step", "call Player ExeReserveEvent 0");
        Assert.False(Scene.Find("Wings").activeSelf);
        // Event 0 must leave Wings inactive, and ids 5 and -1 must leave it that way.
        Scene.Run("call Player ExeReserveEvent 5", "call Player ExeReserveEvent -1");
        Assert.False(Scene.Find("Wings").activeSelf);
        // While paused, event 0 and ExeDrones must change nothing: Wings stays inactive and Drone1
        // keeps its parent.
        Scene.Run("call Player SetPause true", "step", "call Player ExeReserveEvent 0", "call Player ExeDrones");
        Assert.False(Scene.Find("Wings").activeSelf);
        Assert.NotNull(Scene.Find("Drone1").transform.parent);
    }

    [Fact]
    public void ADroneWithNoTargetKeepsItsRotation()
    {
        Scene.Build();
        Scene.Find("Target").SetActive(false);
        Transform drone = Scene.Find("Drone1").transform;
        Scene.Run("step", "call Player ExeDrones", "step");
        Quaternion start = drone.rotation;
        Scene.Run("step 5");
        // With no target the rotation must match exactly after 5 steps.
        Assert.Equal(start.eulerAngles, drone.rotation.eulerAngles);
    }
}

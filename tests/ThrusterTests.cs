/*
 * Drives the Player's thruster controller: standing, walking, camera-relative steering, hovering,
 * jumping, boosting, moves, weapon draws, the move gauge, pause and settings. Input arrives as
 * pointer and key commands through Scene.Run. Results are read from positions, rigidbody velocity,
 * animator layers and states, cloned objects counted by name, and "[sound]" lines in the captured
 * output. Forward presses the move pad 100 units above its centre. The pad reads (0.50, 0.00) at
 * 250,160, so 200,260 is a full push ahead.
 */
using System.Linq;
using PELRIZO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThrusterTests
{
    const string Forward = "pointer down MovePad 200 260";
    static Animator Animator => Scene.Get<Animator>("Player");
    static float Layer(string name) => Animator.GetLayerWeight(Animator.GetLayerIndex(name));
    /// <summary>
    /// The animator state is taken from the third line of "show Player" output.
    /// </summary>
    static string State => Scene.Run("show Player").Split('\n')[2];

    [Fact]
    public void ThePlayerStandsOnTheGround()
    {
        Scene.Build();
        Scene.Run("step 50");
        // After 50 steps the player has settled to a height of 1, within two decimals.
        Assert.Equal(1f, Scene.Position("Player").y, 2);
    }

    [Fact]
    public void WalkingMovesThePlayerAheadWithFootsteps()
    {
        Scene.Build();
        string output = Scene.Run("step", Forward, "step 50");
        Vector3 p = Scene.Position("Player");
        // Walking straight ahead moves the player more than 2 along z with x still at 0. It plays
        // footstep sounds but raises no dust.
        Assert.True(p.z > 2, p.ToString());
        Assert.Equal(0f, p.x, 2);
        Assert.Contains("[sound] StepSound(Clone)", output);
        Assert.Equal(0, Scene.Count("Dust(Clone)"));
    }

    [Fact]
    public void TheMovePadMovesThePlayerRelativeToTheCamera()
    {
        Scene.Build();
        // Turn the camera to the right, then push the stick ahead: the player turns and goes that way.
        Scene.Run("step", "pointer down CameraPad 1180 160", "step 20", "pointer up CameraPad 1180 160", Forward, "step 100");
        Vector3 p = Scene.Position("Player");
        Assert.True(p.x > 1, p.ToString());
        Assert.True(Scene.Find("Player").transform.rotation.eulerAngles.y > 5);
    }

    [Fact]
    public void HoveringSwitchesLayersAndRaisesDustTrailAndHoverSound()
    {
        Scene.Build();
        // Q switches the Slide layer fully on and the Bipedal layer off.
        string output = Scene.Run("step", "key Q", "step", Forward, "step 10");
        Assert.Equal(1f, Layer("Slide"));
        Assert.Equal(0f, Layer("Bipedal"));
        Assert.Contains("[sound] HoverSound(Clone): HoverSound", output);
        Assert.True(Scene.Find("MoveTrail(Clone)").activeSelf);
        // The stick's magnitude raises dust before the speed does.
        Assert.True(Scene.Count("Dust(Clone)") > 0);
        // A second Q press returns to walking and hides the trail.
        Scene.Run("key Q", "step");
        Assert.Equal(1f, Layer("Bipedal"));
        Assert.False(Scene.Find("MoveTrail(Clone)").activeSelf);
        // A press in a frame of two physics steps counts once, and one in a frame of none at the next step.
        Scene.Run("key Q", "step 1 0.04");
        Assert.Equal(1f, Layer("Slide"));
        Scene.Run("key Q", "step 1 0.01", "step 1 0.01");
        Assert.Equal(1f, Layer("Bipedal"));
    }

    [Fact]
    public void JumpingWindsUpLiftsFliesAndLands()
    {
        Scene.Build();
        // After 5 steps the player is still on the ground with a single flame, so the jump is
        // still winding up.
        Scene.Run("step", "key Space", "step 5");
        Assert.Equal(1f, Scene.Position("Player").y, 2);
        Assert.Equal(1, Scene.Count("JumpFlame(Clone)"));
        string flight = Scene.Run("step 20");
        Assert.True(Scene.Position("Player").y > 1.5f);
        Assert.Contains("[sound] FlySound(Clone)", flight);
        Assert.True(Scene.Get<AudioSource>("FlySound(Clone)").isPlaying);
        // Landing restores the height of 1, stops the looping fly sound, removes the flame and
        // clears the jump flag.
        string landing = Scene.Run("step 100");
        Assert.Equal(1f, Scene.Position("Player").y, 2);
        Assert.Contains("[sound] LandingSound(Clone)", landing);
        Assert.False(Scene.Get<AudioSource>("FlySound(Clone)").isPlaying);
        Assert.Equal(0, Scene.Count("JumpFlame(Clone)"));
        Assert.False(Animator.GetBool("jump"));
    }

    [Fact]
    public void BoostDashesAheadOnlyWhileHoveringThenCoolsDown()
    {
        Scene.Build();
        // Boosting while walking does nothing. Only after Q starts hovering does the thrust sound
        // play and two slide marks spawn.
        Assert.DoesNotContain("ThrustSound", Scene.Run("step", "key LeftControl", "step"));
        string boost = Scene.Run("key Q", "step", "key LeftControl", "step");
        Assert.Contains("[sound] ThrustSound(Clone)", boost);
        Assert.Equal(2, Scene.Count("SlideMark(Clone)"));
        Scene.Run("step 10");
        // Ten steps after the boost the body moves ahead faster than 2 along z, and the gauge
        // shows the spent thrust.
        Assert.True(Scene.Get<Rigidbody>("Player").velocity.z > 2);
        Assert.True(Scene.Mask("ThrusterGauge").fillAmount > 0);
        // The burn (1 s) and the cooldown (1 s) must both pass before another boost.
        Assert.DoesNotContain("ThrustSound", Scene.Run("step 50", "key LeftControl", "step"));
        // By this point 10 + 51 + 60 steps have passed since the boost, and a new boost is
        // accepted.
        Assert.Contains("ThrustSound", Scene.Run("step 60", "key LeftControl", "step"));
    }

    [Fact]
    public void AMovePlaysItsStateForItsTimeWithItsPushers()
    {
        Scene.Build();
        // Keypad1 plays the Kick state. Its pushers drive the body ahead within 5 steps, and after
        // 40 more it returns to SlideMove_ground.
        Scene.Run("step", "key Keypad1", "step");
        Assert.Contains("state Base Layer.Kick", State);
        Scene.Run("step 5");
        Assert.True(Scene.Get<Rigidbody>("Player").velocity.z > 2);
        Scene.Run("step 40");
        Assert.Contains("state Base Layer.SlideMove_ground", State);
    }

    [Fact]
    public void ANextPusherScalesTheVelocityByItsMultipleBeforeItsPush()
    {
        Scene.Build();
        // The kick's second pusher has multiple 0: it stops the body, then pushes it up.
        Scene.Run("step", "key Keypad1", "step 15");
        Vector3 v = Scene.Get<Rigidbody>("Player").velocity;
        Assert.Equal(0f, v.z, 2);
        Assert.True(v.y > 0);
    }

    [Fact]
    public void WeaponMovesDrawFirstAndSheatheAndFoldMovesPutAway()
    {
        Scene.Build();
        // With the weapon sheathed, Keypad2 first plays RArmBegin to draw it. The RArm layer is
        // fully on after 55 steps, and a second press slashes.
        Scene.Run("step", "key Keypad2", "step");
        Assert.Contains("state Base Layer.RArmBegin", State);
        Scene.Run("step 55");
        Assert.Equal(1f, Layer("RArm"));
        Scene.Run("key Keypad2", "step");
        Assert.Contains("state Base Layer.Slash", State);
        // Keypad4 sheathes the right arm. Keypad3 draws the left arm, and Keypad5 puts it away.
        Scene.Run("step 60", "key Keypad4", "step");
        Assert.Contains("state Base Layer.RArmEnd", State);
        Assert.Equal(0f, Layer("RArm"));
        Scene.Run("step 60", "key Keypad3", "step 55", "key Keypad5", "step");
        Assert.Contains("state Base Layer.LArmEnd", State);
        Assert.Equal(0f, Layer("LArm"));
    }

    [Fact]
    public void TheMoveGaugeFollowsTheMoveAndStopPoseEndsIt()
    {
        Scene.Build();
        // Setting a pose by name plays its state. The move gauge grows while it plays, and
        // StopPose returns to sliding with the gauge at 0.
        Scene.Run("step", "call Player SetPoseName Wave", "step 10");
        Assert.Contains("state Base Layer.Wave", State);
        float fill = Scene.Mask("WazaGauge").fillAmount;
        Scene.Run("step 10");
        Assert.True(Scene.Mask("WazaGauge").fillAmount > fill);
        Scene.Run("call Player StopPose", "step");
        Assert.Contains("state Base Layer.SlideMove_ground", State);
        Assert.Equal(0f, Scene.Mask("WazaGauge").fillAmount);
    }

    [Fact]
    public void PauseStopsThePlayerTimeCameraAndIk()
    {
        Scene.Build();
        // The move pad stays pressed through the pause. Frozen steps keep the position and ignore
        // the kick, and unpausing lets the held pad move the player again.
        Scene.Run("step", Forward, "step 10", "call Player SetPause true", "step");
        Vector3 p = Scene.Position("Player");
        Scene.Run("key Keypad1", "step 20");
        Assert.Equal(p, Scene.Position("Player"));
        Assert.DoesNotContain("Kick", State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Scene.Get<CameraControll>("Player").Pause);
        Assert.True(Scene.Get<IKactiver>("Player").Pause);
        Scene.Run("call Player TogglePause", "step 5");
        Assert.NotEqual(p, Scene.Position("Player"));
    }

    [Fact]
    public void SettingsClampTheirValuesAndCameraModesChangeTheFacingRule()
    {
        Scene.Build();
        // Each setting is clamped: drag 5 becomes 2.5, boost speed 0 becomes 1, and cooldown 9
        // becomes 2.5.
        Scene.Run("step", "call Player SetDrag 5", "call Player SetBoostSpeed 0", "call Player SetBoostCooldownTimer 9", "step");
        var player = Scene.Get<ThrusterTPC>("Player");
        Assert.Equal(2.5f, Scene.Get<Rigidbody>("Player").drag);
        Assert.Equal(1f, player.BoostAddSpeed);
        Assert.Equal(2.5f, Scene.Read<float>(player, "ThrustCooldownTimer"));
        // Each toggle flips its flag from true to false. ChangeCamMode sets the flag directly
        // instead of flipping it.
        Scene.Run("call Player ToggleCamMode", "call Player ToggleCamforward");
        Assert.False(player.MovebyCam);
        Assert.False(player.AlwaysForward);
        Scene.Run("call Player ChangeCamMode true");
        Assert.True(player.MovebyCam);
    }
}

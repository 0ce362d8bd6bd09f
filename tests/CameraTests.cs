/*
 * Drives the camera rig through the scripted scene: each test rebuilds it with Scene.Build and
 * feeds Scene.Run command strings (steps, camera-pad presses, axis values, keys and calls on the
 * Player). It then checks transforms, active flags and the text output. Angles go through
 * CameraControll.NormalizeEulerAngles so pitches can be compared as signed numbers.
 */
using Cinemachine;
using PELRIZO;
using UnityEngine;
using Xunit;

public class CameraTests
{
    // The camera pad's centre is at (1080, 160); a pointer 100 px off is full input.
    const string Right = "pointer down CameraPad 1180 160", Up = "pointer down CameraPad 1080 260", Release = "pointer up CameraPad 1080 160";
    static Transform Pivot => Scene.Find("CameraPivot").transform;

    [Fact]
    public void TheCameraPadTurnsThePivotWithinThePitchLimits()
    {
        Scene.Build();
        // Ten held steps of full right input must give between 5 and 10.1 degrees of yaw. The
        // paused test below expects 10 for the same input.
        Scene.Run("step", Right, "step 10", Release);
        Assert.InRange(Pivot.localRotation.eulerAngles.y, 5f, 10.1f);
        // A hundred steps of full up input would go far past the limit, so a pitch that ends
        // between -30 and -28 shows it is clamped near -30.
        Scene.Run(Up, "step 100", Release);
        // eulerAngles reports 0 to 360, so a signed range like -30 to -28 only works after
        // normalising.
        float pitch = CameraControll.NormalizeEulerAngles(Pivot.localRotation.eulerAngles).x;
        Assert.InRange(pitch, -30f, -28f);
        // The brain puts the main camera behind the turned pivot, looking along it.
        Assert.True(Vector3.Dot(Scene.Find("Main Camera").transform.forward, Pivot.forward) > 0.99f);
    }

    [Fact]
    public void TheWheelAndOffsetsMoveTheCamera()
    {
        Scene.Build();
        Scene.Run("step");
        Vector3 start = Scene.Position("Main Camera");
        // A wheel value of 0.5 held for one step must move the camera exactly 1 unit along z.
        // Zeroing the axis before the second step checks that the move stops with the input.
        Scene.Run("axis Mouse ScrollWheel 0.5", "step", "axis Mouse ScrollWheel 0", "step");
        Assert.Equal(start.z + 1, Scene.Position("Main Camera").z, 2);
        // A height of 1 and an x offset of -1 must shift the camera by those amounts, compared to
        // two decimals.
        Scene.Run("call Player SetCameraHeight 1", "call Player SetCameraOffsetX -1", "step");
        Vector3 moved = Scene.Position("Main Camera");
        Assert.Equal(start.y + 1, moved.y, 2);
        Assert.Equal(start.x - 1, moved.x, 2);
    }

    [Fact]
    public void WhilePausedTheUpdatePathStillTurnsTheCamera()
    {
        Scene.Build();
        Scene.Run("step", "call Player SetPause true", Right, "step 10");
        // A precision of 0 rounds both values to whole degrees, so any yaw from 9.5 to 10.5
        // passes.
        Assert.Equal(10f, Pivot.localRotation.eulerAngles.y, 0);
    }

    [Fact]
    public void ATargetNearTheReticleIsFoundLockedAndReleased()
    {
        Scene.Build();
        // Three steps are enough for the reticle to find the target, announced by the targeton
        // sound and the TargetFind icon replacing DefaultCenter.
        string found = Scene.Run("step 3");
        Assert.Contains("[sound] Main Camera: targeton", found);
        Assert.True(Scene.Find("TargetFind").activeSelf);
        Assert.False(Scene.Find("DefaultCenter").activeSelf);
        Assert.Contains("lockon", Scene.Run("call Player ToggleLockOn", "step"));
        Assert.True(Scene.Find("TargetLock").activeSelf);
        Assert.Equal("True", Scene.Run("call Player IsLocked").Trim());
        Vector3 toTarget = (Scene.Position("Target") - Pivot.position).normalized;
        // A dot above 0.999 means the pivot faces the target to within about 2.6 degrees.
        Assert.True(Vector3.Dot(Pivot.forward, toTarget) > 0.999f);
        Assert.Contains("release", Scene.Run("call Player ToggleLockOn"));
        Assert.False(Scene.Find("TargetLock").activeSelf);
        // A locked target that is destroyed drops the lock and its icon.
        Scene.Run("step 20", "call Player ToggleLockOn", "step");
        Assert.True(Scene.Find("TargetLock").activeSelf);
        Object.Destroy(Scene.Find("Target"));
        Scene.Run("step 2");
        Assert.False(Scene.Find("TargetLock").activeSelf);
    }

    [Fact]
    public void ATargetFoundByTheCentreRayIsDroppedOnceTheReticleLeavesIt()
    {
        Scene.Build();
        // With the ray size at 0, only the centre ray can find the target, so turning 20 steps
        // right must lose it. Lock-on then has nothing to take.
        DemoScene.Set(Scene.Get<CameraControll>("Player"), "TargetRaysize", 0);
        Scene.Run("step 20");
        Assert.True(Scene.Find("TargetFind").activeSelf);
        Scene.Run(Right, "step 20", Release, "step 20");
        Assert.False(Scene.Find("TargetFind").activeSelf);
        Scene.Run("call Player ToggleLockOn", "step");
        Assert.False(Scene.Find("TargetLock").activeSelf);
    }

    [Fact]
    public void CameraResetTurnsThePivotBackToTheCharactersFacing()
    {
        Scene.Build();
        Scene.Run("step");
        Scene.Find("Player").transform.rotation = Quaternion.Euler(0, 270, 0);
        Pivot.localRotation = Quaternion.Euler(0, 90, 0);
        // With the player at 270 and the pivot at 90, one call with 5 must leave the local yaw
        // between 80 and 89: moved toward the facing, but not all the way.
        Scene.Run("call Player SetCameraReset 5");
        Assert.InRange(Pivot.localRotation.eulerAngles.y, 80f, 89f);
    }

    [Fact]
    public void TheHeadFollowsTheCameraPivotsTurn()
    {
        Scene.Build();
        Scene.Run("step", Right, "step 10", Up, "step 10", Release, "step");
        Vector3 pivot = CameraControll.NormalizeEulerAngles(Pivot.localRotation.eulerAngles);
        Vector3 head = CameraControll.NormalizeEulerAngles(Scene.Find("Head").transform.localRotation.eulerAngles);
        Assert.Equal(pivot.y, head.y, 1);
        Assert.Equal(pivot.x, head.x, 1);
    }

    [Fact]
    public void BoneSyncWeightsScaleEachAxis()
    {
        Scene.Build();
        DemoScene.Set(Scene.Get<BoneRotationSync>("Player"), "weightY", 0.5f, "weightX", 0f);
        Scene.Run("step", Right, "step 10", Up, "step 10", Release, "step");
        Vector3 pivot = CameraControll.NormalizeEulerAngles(Pivot.localRotation.eulerAngles);
        Vector3 head = CameraControll.NormalizeEulerAngles(Scene.Find("Head").transform.localRotation.eulerAngles);
        // weightY 0.5 must halve the head's yaw, and weightX 0 must keep its pitch at 0, each to
        // one decimal.
        Assert.Equal(pivot.y / 2, head.y, 1);
        Assert.Equal(0f, head.x, 1);
    }

    [Fact]
    public void TheLookAtReachesTheAnimatorAndTheAdjustPointHoldsOutsideTheAngleLimits()
    {
        Scene.Build();
        string shown = Scene.Run("step 2", "show Player");
        // Two steps are run before show, so the look-at weight and point have reached the Player's
        // output.
        Assert.Contains("look-at 1.00 at (0.00, 1.80, 1000.00)", shown);
        Scene.Run(Right, "step 50", Release, "step");
        // Within the 30 degree side limit the adjust point follows the camera's aim.
        Assert.Equal(Scene.Position("cameraAim").x, Scene.Position("IKactiver_CameraTargetAdjust").x, 0);
        // A second 50-step turn passes the side limit, so the adjust point must stay far ahead,
        // more than 100 units beyond the aim on z.
        Scene.Run(Right, "step 50", Release, "step");
        Vector3 adjust = Scene.Position("IKactiver_CameraTargetAdjust"), aim = Scene.Position("cameraAim");
        Assert.True(adjust.z > aim.z + 100, adjust + " " + aim);
        // RightArm must report aim id 0 and Tail -1.
        Assert.Equal("0", Scene.Run("call Player GetAimID RightArm").Trim());
        Assert.Equal("-1", Scene.Run("call Player GetAimID Tail").Trim());
    }

    [Fact]
    public void AnAimedMoveTurnsTheArmTowardItsTarget()
    {
        Scene.Build();
        Scene.Run("step", "key Keypad2", "step 60", "key Keypad2", "step 5");
        Transform arm = Scene.Find("RightArm").transform;
        Vector3 toAim = (Scene.Position("IKactiver_CameraTargetAdjust") - arm.position).normalized;
        // A dot above 0.99 lets the arm be off its aim by up to about 8 degrees.
        Assert.True(Vector3.Dot(arm.forward, toAim) > 0.99f);
    }

    [Fact]
    public void AnAimConstraintKeepsTheTargetSetInTheInspector()
    {
        Scene.Build();
        // Pointing the first sub aim constraint at Wall must make the arm aim at Wall, not at the
        // camera's adjust point, so a set target is kept.
        Scene.Get<IKactiver>("Player").subAimConstraints[0].target = Scene.Find("Wall").transform;
        Scene.Run("step", "key Keypad2", "step 60", "key Keypad2", "step 5");
        Transform arm = Scene.Find("RightArm").transform;
        Assert.True(Vector3.Dot(arm.forward, (Scene.Position("Wall") - arm.position).normalized) > 0.99f);
    }
}

/*
 * Checks the Girl character's demo controls: hair cycling, the root-motion toggle, panel buttons,
 * material cycling and accessory buttons. Each test builds the scene and takes one step. It then
 * drives the controls by calls or clicks and reads back active flags, toggle states or materials.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GirlTests
{
    [Fact]
    public void ObjectToggleShowsTheNextHairAndWraps()
    {
        Scene.Build();
        // One toggle hides the short hair and shows the long one. Two more calls bring back the
        // short hair with the twin hair hidden, so the cycle has three entries and wraps.
        Scene.Run("step", "call Girl ToggleObjects");
        Assert.False(Scene.Find("HairShort").activeSelf);
        Assert.True(Scene.Find("HairLong").activeSelf);
        Scene.Run("call Girl ToggleObjects", "call Girl ToggleObjects");
        Assert.True(Scene.Find("HairShort").activeSelf);
        Assert.False(Scene.Find("HairTwin").activeSelf);
    }

    [Fact]
    public void RootMotionToggleSwitchesTheAnimatorsRootMotion()
    {
        Scene.Build();
        // The first click turns the toggle off. Later clicks set applyRootMotion to match the
        // toggle's state.
        Scene.Run("step", "click RootMotionToggle");
        Assert.False(Scene.Get<Toggle>("RootMotionToggle").isOn);
        Scene.Run("click RootMotionToggle");
        Assert.True(Scene.Get<Animator>("Girl").applyRootMotion);
        Scene.Run("click RootMotionToggle");
        Assert.False(Scene.Get<Animator>("Girl").applyRootMotion);
    }

    [Fact]
    public void PanelButtonsShowTheirPanelHideTheOtherAndASecondClickHidesIt()
    {
        Scene.Build();
        Scene.Run("step", "click PanelAButton");
        Assert.True(Scene.Find("PanelA").activeSelf);
        Scene.Run("click PanelBButton");
        Assert.True(Scene.Find("PanelB").activeSelf);
        Assert.False(Scene.Find("PanelA").activeSelf);
        // Clicking the button of the panel already shown hides that panel.
        Scene.Run("click PanelBButton");
        Assert.False(Scene.Find("PanelB").activeSelf);
    }

    [Fact]
    public void MaterialChangerPutsTheNextMaterialOnEachCallAndWraps()
    {
        Scene.Build();
        Scene.Run("step");
        string[] seen = new string[4];
        for (int i = 0; i < 4; i++)
        {
            Scene.Run("call Girl ChangeMaterial");
            seen[i] = Scene.Get<SkinnedMeshRenderer>("GirlBody").sharedMaterials[0].name;
        }
        // Four calls pass through Casual, Uniform and Swimsuit, then wrap back to Casual.
        Assert.Equal(new[] { "Casual", "Uniform", "Swimsuit", "Casual" }, seen);
    }

    [Fact]
    public void EachAccessoryButtonFlipsItsOwnObject()
    {
        Scene.Build();
        // The hat starts shown and the glasses hidden. Each button flips only its own object.
        Scene.Run("step", "click HatButton");
        Assert.False(Scene.Find("Hat").activeSelf);
        Assert.False(Scene.Find("Glasses").activeSelf);
        Scene.Run("click GlassesButton");
        Assert.True(Scene.Find("Glasses").activeSelf);
        Assert.False(Scene.Find("Hat").activeSelf);
    }
}

/*
 * Tests UI pieces and Player helpers: the radial gauge, the virtual pad, active syncing, the
 * layer-weight slider, the object toggle, quitting, and material and colour presets. Each test
 * builds the scene and drives it by call, pointer or key commands. It then reads component fields
 * or the text the calls print.
 */
using PELRIZO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    [Fact]
    public void TheGaugeFillsByTheMissingFractionAndColoursByTheGradient()
    {
        Scene.Build();
        Scene.Run("step", "call ThrusterGauge SetMaxValue 100", "call ThrusterGauge SetGaugeValue 25");
        Image mask = Scene.Mask("ThrusterGauge"), gauge = Scene.Find("ThrusterGauge").transform.GetChild(0).GetComponent<Image>();
        // With maximum 100 and value 25, the missing fraction is 0.75, so the fill is 0.75 × 0.75
        // = 0.5625. Red follows the missing 0.75 and green the remaining 0.25.
        Assert.Equal(0.5625f, mask.fillAmount, 4);
        Assert.Equal(0.75f, gauge.color.r, 2);
        Assert.Equal(0.25f, gauge.color.g, 2);
        Scene.Run("call ThrusterGauge SetMaxValue 0", "call ThrusterGauge SetGaugeValue 50");
        // The fill is computed as if the maximum were still 100 after SetMaxValue 0: value 50
        // gives 0.75 × (1 − 50/100) = 0.375.
        Assert.Equal(0.375f, mask.fillAmount, 4);
        Scene.Run("call ThrusterGauge ResetGaugeEmpty");
        // ResetGaugeEmpty sets the full 0.75 arc. ResetGauge sets the fill to 0 and the colour
        // back to green.
        Assert.Equal(0.75f, mask.fillAmount, 4);
        Scene.Run("call ThrusterGauge ResetGauge");
        Assert.Equal(0f, mask.fillAmount);
        Assert.Equal(Color.green.g, gauge.color.g);
    }

    [Fact]
    public void AGaugeWithBlankImageFieldsUsesItsOwnImage()
    {
        Scene.Build();
        GameObject g = Scene.Find("ThrusterGauge");
        // Both image fields are cleared and an Image is added to the gauge itself, so the gauge
        // must use that image.
        DemoScene.Set(g.GetComponent<UIRadialGauge>(), "healthImage", null, "MaskImage", null);
        Image own = g.AddComponent<Image>();
        Scene.Run("step", "call ThrusterGauge SetGaugeValue 0");
        Assert.Equal(1f, own.fillAmount);
        Scene.Run("call ThrusterGauge ResetGauge");
        Assert.Equal(0f, own.fillAmount);
    }

    [Fact]
    public void TheVirtualPadGivesTheClampedOffsetMovesItsHandleAndReleasesToZero()
    {
        Scene.Build();
        Scene.Run("step");
        // A press 50 units right of the pad's centre reads (0.50, 0.00) against a radius of 100.
        // The handle moves by the same 50 units.
        Assert.Equal("(0.50, 0.00)", Scene.Run("pointer down MovePad 250 160", "call MovePad GetPadxy").Trim());
        Assert.Equal(new Vector2(50, 0), ((RectTransform)Scene.Find("Handle").transform).anchoredPosition);
        // Dragging to an offset of (300, 400), length 500, is clamped to unit length, giving
        // (0.60, 0.80).
        Assert.Equal("(0.60, 0.80)", Scene.Run("pointer drag MovePad 500 560", "call MovePad GetPadxy").Trim());
        Assert.Equal("(0.00, 0.00)", Scene.Run("pointer up MovePad 500 560", "call MovePad GetPadxy").Trim());
        Assert.Equal(Vector2.zero, ((RectTransform)Scene.Find("Handle").transform).anchoredPosition);
    }

    [Fact]
    public void SyncTargetsFollowTheBaseOnlyWhileActive()
    {
        Scene.Build();
        // ToggleActivate hides WingLights too. The syncer is then switched to renderer mode, so
        // Face follows Body.
        Scene.Run("step", "call Player ToggleActivate", "step");
        Assert.False(Scene.Find("WingLights").activeSelf);
        var syncer = Scene.Get<ActiveSyncer2>("Player");
        syncer.syncmode = ActiveSyncer2.Syncmode.Renderer;
        syncer.BaseRenderer = Scene.Get<Renderer>("Body");
        syncer.SyncRenderers = new[] { Scene.Get<Renderer>("Face") };
        Scene.Get<Renderer>("Body").enabled = false;
        Scene.Run("step");
        Assert.False(Scene.Get<Renderer>("Face").enabled);
        // Once the syncer is inactive, re-enabling Body leaves Face disabled.
        syncer.Active = false;
        Scene.Get<Renderer>("Body").enabled = true;
        Scene.Run("step");
        Assert.False(Scene.Get<Renderer>("Face").enabled);
    }

    [Fact]
    public void TheSliderWeightReachesTheNamedLayerThenTheNewOne()
    {
        Scene.Build();
        Animator animator = Scene.Get<Animator>("Player");
        // The first slider value goes to the Bsize layer. After renaming the layer, 3 is clamped
        // to 1 on LArm, and Bsize keeps 0.7.
        Scene.Run("step", "call Player SetLayerWeight 0.7");
        Assert.Equal(0.7f, animator.GetLayerWeight(animator.GetLayerIndex("Bsize")));
        Scene.Run("call Player SetLayerName LArm", "call Player SetLayerWeight 3");
        Assert.Equal(1f, animator.GetLayerWeight(animator.GetLayerIndex("LArm")));
        Assert.Equal(0.7f, animator.GetLayerWeight(animator.GetLayerIndex("Bsize")));
    }

    [Fact]
    public void ObjectActiveToggleFlipsOrSetsWithTheClickSound()
    {
        Scene.Build();
        Scene.Run("step");
        // ToggleActivate plays the click sound and flips Wings, so two calls restore it.
        Assert.Contains("[sound] Main Camera: click", Scene.Run("call Player ToggleActivate"));
        Assert.False(Scene.Find("Wings").activeSelf);
        Scene.Run("call Player ToggleActivate");
        Assert.True(Scene.Find("Wings").activeSelf);
        Assert.Contains("click", Scene.Run("call Player ChangeAvtivate false"));
        // ChangeAvtivate sets the state instead of flipping it, so calling it twice with false
        // leaves Wings hidden.
        Scene.Run("call Player ChangeAvtivate false");
        Assert.False(Scene.Find("Wings").activeSelf);
    }

    [Fact]
    public void EscapeQuits()
    {
        Scene.Build();
        Scene.Run("step");
        Assert.False(Host.quitRequested);
        Scene.Run("key Escape", "step");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void MaterialPresetsGoIntoTheChosenSlotWrapping()
    {
        Scene.Build();
        Renderer body = Scene.Get<Renderer>("Body");
        Scene.Run("step");
        // Slot 0 starts as SuitBlack. Up gives SuitWhite, and down twice from there wraps to
        // SuitRed, so there are three presets.
        Assert.Equal("SuitBlack", body.sharedMaterials[0].name);
        Scene.Run("call Player ToggleUpMaterialPreset 0");
        Assert.Equal("SuitWhite", body.sharedMaterials[0].name);
        Scene.Run("call Player ToggleDownMaterialPreset 0", "call Player ToggleDownMaterialPreset 0");
        Assert.Equal("SuitRed", body.sharedMaterials[0].name);
        // ChangeCurrentMaterial selects a preset without applying it. ApplyCurrentMaterial puts it
        // on slot 0.
        Scene.Run("call Player ChangeCurrentMaterial 0 1", "call Player ApplyCurrentMaterial");
        Assert.Equal("SuitWhite", body.sharedMaterials[0].name);
        // An id of 9 is clamped to the last index, 2. Slot 1 keeps its skin instance throughout.
        Scene.Run("call Player SetNowMatID 9");
        Assert.Equal("2", Scene.Run("call Player GetNowMatID").Trim());
        Assert.Equal("Skin (Instance)", body.sharedMaterials[1].name);
    }

    [Fact]
    public void ColourPresetsRecolourTheSlotsInstanceAndInitializeRestoresTheStartColour()
    {
        Scene.Build();
        // An entry left without a renderer is skipped.
        var changer = Scene.Get<CharaMaterialChangerV2>("Player");
        // The settings are replaced with the first original entry plus a red-only entry that has
        // no renderer. Using that entry must not throw.
        changer.ColorChangeMaterialSettings = new[] { changer.ColorChangeMaterialSettings[0], new CharaMaterialChangerV2.ColorChangeMatAssign { PresetColor = new[] { Color.red } } };
        Assert.DoesNotContain("Exception", Scene.Run("step", "call Player ChangeCurrentMatColor 1 0"));
        Material skin = Scene.Get<Renderer>("Body").sharedMaterials[1];
        // The colour lands on slot 1's material instance. It starts as the white start colour,
        // goes blue on up, then wraps to red on down twice.
        Assert.Equal(Color.white, skin.GetColor("_MaskColor"));
        Scene.Run("call Player ToggleUpMatColorPreset 0");
        Assert.Equal(Color.blue, skin.GetColor("_MaskColor"));
        Scene.Run("call Player ToggleDownMatColorPreset 0", "call Player ToggleDownMatColorPreset 0");
        Assert.Equal(Color.red, skin.GetColor("_MaskColor"));
        // InitializeMaterialColor brings back the start colour and the preset position, so up
        // gives blue again.
        Scene.Run("call Player InitializeMaterialColor");
        Assert.Equal(Color.white, skin.GetColor("_MaskColor"));
        Scene.Run("call Player ToggleUpMatColorPreset 0");
        Assert.Equal(Color.blue, skin.GetColor("_MaskColor"));
        // Index 7 is clamped to the last preset, red.
        Scene.Run("call Player ChangeCurrentMatColor 0 7");
        Assert.Equal(Color.red, skin.GetColor("_MaskColor"));
    }
}

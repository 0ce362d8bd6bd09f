/*
 * Drives the Player's face controller through demo scene commands and reads the results as
 * blend-shape weights on the "Face" renderer. Each test builds a fresh scene, runs commands and
 * steps, then compares weights against the presets in the face database. Preset 4, for example,
 * holds smile 100 and mouth_a 40, as the database test's GetShapeNames and GetShapeValues report.
 * Weight reads one shape at a time. MostWeight samples a shape over many single steps, which
 * catches short blinks that one read could miss. MissingShape edits the database before any
 * commands run.
 */
using System.Linq;
using PELRIZO;
using UnityEngine;
using Xunit;

public class FaceTests
{
    /// <summary>
    /// Looks the shape up by name on the shared mesh and returns the weight the controller last
    /// wrote.
    /// </summary>
    static float Weight(string shape)
    {
        var face = Scene.Get<SkinnedMeshRenderer>("Face");
        return face.GetBlendShapeWeight(face.sharedMesh.GetBlendShapeIndex(shape));
    }

    /// <summary>
    /// Casts the demo scene's FaceDatabase asset. Tests edit its presets through this property
    /// before they issue commands.
    /// </summary>
    static DatabaseFaceExp Database => (DatabaseFaceExp)DemoScene.Assets["FaceDatabase"];

    // Adds to a preset of the database a shape that the mesh lacks, which is skipped.
    static void MissingShape(int preset)
    {
        // Each array is replaced by a copy one entry longer. Names and values grow together, so
        // index i of each still forms a pair.
        DatabaseFaceExp.FaceShapeSet set = Database.FaceExpPreset[preset];
        set.ShapeName = set.ShapeName.Append("nothing").ToArray();
        set.ShapeValue = set.ShapeValue.Append(50f).ToArray();
    }

    // The highest weight a shape reaches over that many frames.
    static float MostWeight(string shape, int frames)
    {
        // Starting at 0 means a shape that never rises reads 0. Each pass advances one step and
        // then samples.
        float most = 0;
        for (int i = 0; i < frames; i++) { Scene.Run("step"); most = System.Math.Max(most, Weight(shape)); }
        return most;
    }

    [Fact]
    public void TheNamedDefaultFaceShowsAndTimedExpressionsReturnToIt()
    {
        Scene.Build();
        Scene.Run("step");
        Assert.Equal(20f, Weight("smile"));
        // Preset 4's smile 100 and mouth_a 40 replace the default face's smile 20 on the next
        // step.
        Scene.Run("call Player FaceEmote3sec 4", "step");
        Assert.Equal(100f, Weight("smile"));
        Assert.Equal(40f, Weight("mouth_a"));
        // After 150 steps the three-second expression has run out, so both shapes return to the
        // default values.
        Scene.Run("step 150");
        Assert.Equal(20f, Weight("smile"));
        Assert.Equal(0f, Weight("mouth_a"));
    }

    [Fact]
    public void LongerExpressionsLastTheirTimeAndTheNameFormsFindThePreset()
    {
        Scene.Build();
        // After 200 steps the fifteen-second expression is still showing.
        Scene.Run("step", "call Player FaceEmote15sec 4", "step 200");
        Assert.Equal(100f, Weight("smile"));
        // A blink in between puts the emotion back when it ends.
        Assert.Equal(80f, MostWeight("eye_close", 50));
        Assert.Equal(100f, Weight("smile"));
        // The 200, 50 and 510 steps together outlast the fifteen seconds, so the default smile 20
        // returns.
        Scene.Run("step 510");
        Assert.Equal(20f, Weight("smile"));
        // The name forms look a preset up by name instead of by index. "Surprise" shows mouth_o at
        // 100.
        Scene.Run("call Player FaceEmoteName3sec Surprise", "step");
        Assert.Equal(100f, Weight("mouth_o"));
        // Joy is held for one second. It still shows after 40 steps and has ended after 20 more.
        Scene.Run("call Player FaceShifterNameDuring Joy 1", "step 40");
        Assert.Equal(100f, Weight("smile"));
        Scene.Run("step 20");
        Assert.Equal(20f, Weight("smile"));
        // No preset is named "Nobody", so the face stays as it was, with mouth_o still at 0.
        Scene.Run("call Player FaceEmoteName3sec Nobody", "step");
        Assert.Equal(0f, Weight("mouth_o"));
    }

    [Fact]
    public void AHeldLongEmotionStopsBlinkingAndA3SecondOneYieldsToIt()
    {
        Scene.Build();
        // Preset 8, held for thirty seconds, wins over the three-second preset 4 issued after it.
        // As a result mouth_o stays at 100 and smile reads 20, not 100.
        Scene.Run("step", "call Player FaceEmote30sec 8", "step", "call Player FaceEmote3sec 4", "step");
        Assert.Equal(100f, Weight("mouth_o"));
        Assert.Equal(20f, Weight("smile"));
        Assert.Equal(0f, MostWeight("eye_close", 300));
        // Longer timed forms do replace the held preset: three minutes of preset 4, then thirty
        // minutes of preset 5.
        Scene.Run("call Player FaceEmote3min 4", "step");
        Assert.Equal(100f, Weight("smile"));
        Scene.Run("call Player FaceEmote30min 5", "step");
        Assert.Equal(100f, Weight("angry"));
    }

    [Fact]
    public void BlinkingRepeatsScaledByTheDefaultFaceAndStopsWhileProhibited()
    {
        Scene.Build();
        // By step 201 the first blink is fully closed. A full close reads 80, not 100, because it
        // is scaled by the default face.
        Scene.Run("step 201");
        Assert.Equal(80f, Weight("eye_close"));
        Scene.Run("step 30");
        Assert.Equal(0f, Weight("eye_close"));
        // Thirty steps reopen the eye, and 180 more reach the next full close.
        Scene.Run("step 180");
        Assert.Equal(80f, Weight("eye_close"));
        // Once blinking is prohibited, no sampled step in 300 shows any closing.
        Scene.Run("step 30", "call Player ProhibitBlink true");
        Assert.Equal(0f, MostWeight("eye_close", 300));
    }

    [Fact]
    public void TheExpressionTestModeCanPlayTheLastPreset()
    {
        Scene.Build();
        // Test mode runs with very short blink timers. Within 200 steps it cycles through to the
        // last preset, where brow_up reaches 80.
        DemoScene.Set(Scene.Get<FaceControllerv2>("Player"), "ExpressionTestmode", true, "DuringBlinkTimer", 0.01f, "BlinkTimer", 0.03f);
        Assert.Equal(80f, MostWeight("brow_up", 200));
    }

    [Fact]
    public void AnEffectExpressionStaysThroughOthersAndClearingItRestoresTheFace()
    {
        Scene.Build();
        // Preset 6 carries a shape the mesh lacks. Cheek still reaches 100, so the unknown shape
        // is skipped instead of stopping the preset.
        MissingShape(6);
        Scene.Run("step", "call Player FaceEmoteEffect 6", "step");
        Assert.Equal(100f, Weight("cheek"));
        // CheckNowEffect prints the index of the current effect preset.
        Assert.Equal("6", Scene.Run("call Player CheckNowEffect").Trim());
        // After 160 steps the timed expression has ended. The face returns to the default with the
        // effect on top: cheek stays at 100 and smile reads 60, not 20.
        Scene.Run("call Player FaceEmote3sec 4", "step 160");
        Assert.Equal(100f, Weight("cheek"));
        Assert.Equal(60f, Weight("smile"));
        Assert.Equal(0f, Weight("mouth_a"));
        // Showing an expression on the effect's own preset, then clearing the effect with -1, must
        // print no exception. Clearing restores the bare default face.
        Assert.DoesNotContain("Exception", Scene.Run("call Player FaceEmoteEffect 6", "call Player FaceEmote3sec 6", "call Player FaceEmoteEffect -1", "step"));
        Assert.Equal(0f, Weight("cheek"));
        Assert.Equal(20f, Weight("smile"));
        Assert.Equal("-1", Scene.Run("call Player CheckNowEffect").Trim());
    }

    [Fact]
    public void TalkingAlternatesLipPresetsAndNotWhileSpeakingIsForbidden()
    {
        Scene.Build();
        // Both lip presets get an unknown shape appended, so talking must still work around it.
        MissingShape(2);
        MissingShape(3);
        // At speed 0.1 the mouth alternates between the two lip presets. A frame counts as open
        // when exactly one of them shows fully, so the two weights sum to 100.
        Scene.Run("step", "call Player SetDemiTalkSpeed 0.1", "call Player SetDemiTalk true");
        int opened = 0, closed = 0;
        for (int i = 0; i < 30; i++)
        {
            Scene.Run("step");
            if (Weight("mouth_a") + Weight("mouth_i") == 100) { opened++; } else { closed++; }
        }
        // Between 12 and 18 open frames out of 30 means the mouth is open about half the time.
        Assert.InRange(opened, 12, 18);
        Scene.Run("call Player SetDemiTalk false", "step");
        Assert.Equal(0f, Weight("mouth_a") + Weight("mouth_i"));
        // While preset 5 is showing, talking is switched on but the mouth stays shut for all 30
        // steps.
        Scene.Run("call Player FaceEmote15sec 5", "call Player SetDemiTalk true", "step 30");
        Assert.Equal(0f, Weight("mouth_a") + Weight("mouth_i"));
        // Preset 0 allows speaking, so within 7 steps one lip preset is fully open again.
        Scene.Run("call Player FaceEmote3sec 0", "step 7");
        Assert.Equal(100f, Weight("mouth_a") + Weight("mouth_i"));
        Assert.DoesNotContain("Exception", Scene.Run("call Player SetDemiTalk false", "step"));
        Assert.Equal(0f, Weight("mouth_a") + Weight("mouth_i"));
    }

    [Fact]
    public void AMoveNamedInASequencePlaysItsPresetsThenReturnsTheFace()
    {
        Scene.Build();
        // Keypad1 starts a move whose sequence names face presets: angry first, smile after 16
        // steps, then the default face after 20 more.
        Scene.Run("step", "key Keypad1", "step");
        Assert.Equal(100f, Weight("angry"));
        Scene.Run("step 16");
        Assert.Equal(0f, Weight("angry"));
        Assert.Equal(100f, Weight("smile"));
        Scene.Run("step 20");
        Assert.Equal(20f, Weight("smile"));
    }

    [Fact]
    public void TheShowcaseSkipsBlinkAndPauseFreezesTheTimers()
    {
        Scene.Build();
        // The first showcase call shows mouth_a with the eyes fully open, so blinking is skipped.
        // The second call moves on to mouth_i.
        Scene.Run("step", "call Player FaceEmoteShowcase", "step");
        Assert.Equal(100f, Weight("mouth_a"));
        Assert.Equal(0f, Weight("eye_close"));
        Scene.Run("call Player FaceEmoteShowcase", "step");
        Assert.Equal(100f, Weight("mouth_i"));
        // While paused, 200 steps leave mouth_i showing. After unpausing, 200 steps end it.
        Scene.Run("call Player SetPause true", "step 200");
        Assert.Equal(100f, Weight("mouth_i"));
        Scene.Run("call Player TogglePause", "step 200");
        Assert.Equal(0f, Weight("mouth_i"));
    }

    [Fact]
    public void PresetsSetInTheInspectorWorkWithoutADatabase()
    {
        Scene.Build();
        // Each database preset is copied field by field into the controller's own FaceShapeSet
        // type, so the inspector list matches the database.
        var presets = Database.FaceExpPreset.Select(p => new FaceControllerv2.FaceShapeSet
        {
            FacialExpName = p.FacialExpName, ShapeName = p.ShapeName, ShapeValue = p.ShapeValue, CanBlink = p.CanBlink, CanSpeak = p.CanSpeak,
            Effect = p.Effect, FaceEdit = p.FaceEdit, Blinkintensity = p.Blinkintensity,
        }).ToArray();
        // The database reference is cleared, so preset 4 must come from this inspector list.
        DemoScene.Set(Scene.Get<FaceControllerv2>("Player"), "dataBaseFaceExp", null, "FaceExpPreset", presets);
        Scene.Run("step", "call Player FaceEmote3sec 4", "step");
        Assert.Equal(100f, Weight("smile"));
    }

    [Fact]
    public void TheFaceDatabaseAnswersByIdAndLanguageClamped()
    {
        Scene.Build();
        // GetFaceName takes an id and a language. Language 1 of id 4 is "Joy".
        Assert.Equal("Joy", Scene.Run("call FaceDatabase GetFaceName 4 1").Trim());
        Assert.Equal("喜び", Scene.Run("call FaceDatabase GetFaceName 4 0").Trim());
        // Both arguments are clamped: 99 and 7 fall to the last preset and its last language, and
        // -3 and -1 fall to the first of each.
        Assert.Equal("Surprise", Scene.Run("call FaceDatabase GetFaceName 99 7").Trim());
        Assert.Equal("通常", Scene.Run("call FaceDatabase GetFaceName -3 -1").Trim());
        // GetFaceName_language joins every language name of one preset with ", ".
        Assert.Equal("通常, Neutral", Scene.Run("call FaceDatabase GetFaceName_language 0").Trim());
        Assert.Equal("smile, mouth_a", Scene.Run("call FaceDatabase GetShapeNames 4").Trim());
        Assert.Equal("100, 40", Scene.Run("call FaceDatabase GetShapeValues 4").Trim());
        // With its language array emptied, preset 4 still answers "Joy" for language 1.
        Database.FaceExpPreset[4].FacialExpName_language = new string[0];
        Assert.Equal("Joy", Scene.Run("call FaceDatabase GetFaceName 4 1").Trim());
    }
}

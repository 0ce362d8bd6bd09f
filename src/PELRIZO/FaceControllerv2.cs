/*
 * Drives facial expressions on a SkinnedMeshRenderer by writing blend-shape weights from named
 * presets, layering a timed emotion, periodic blinks, random lip movement, an effect layer and
 * action-driven sequences. Start resolves preset and mask names to blend-shape indices, applies
 * the default face and then snapshots every weight; FaceResetToExp later writes that snapshot back
 * to all shapes outside MaskShapeID, which is how blinks, lip poses and expired emotions are
 * undone. Each FixedUpdate runs the blink timer, polls ThrusterTPC for a motion that starts a
 * sequence, counts down the timed emotion, then steps the lip loop. The flags CanBlink, CanSpeak,
 * NoBlink and IsMaximumpriority are set by the FaceEmote methods, mostly through CheckExpbool, and
 * cleared by ResetParams; they decide which of these layers may write each step.
 */
using UnityEngine;

namespace PELRIZO
{
    /// <summary>
    /// FaceRenderer must be assigned and have a mesh before Start, since setup reads its sharedMesh
    /// without a null check.
    /// </summary>
    public class FaceControllerv2 : MonoBehaviour
    {
        [Header("反映させる顔メッシュ")]
        public SkinnedMeshRenderer FaceRenderer;

        [Header("デフォルト状態の顔に使うプリセット名")]
        [Tooltip("データベースやFaceShapeSetにデフォルト顔がない場合は空欄にする")]
        [SerializeField] string DefaultFaceName = "";
        /// <summary>
        /// Index of the first preset whose name equals DefaultFaceName, or -1 when none matched;
        /// CheckDeaultFace returns it.
        /// </summary>
        int DefaultFaceNum = -1;

        [SerializeField][Header("表情データベース")] private DatabaseFaceExp dataBaseFaceExp;
        [SerializeField][Header("表情プリセット(データベースをセットすると実行時に登録されます)")]
        private FaceShapeSet[] FaceExpPreset;
        /// <summary>
        /// Either the matched preset itself or, when none matched, a preset built from the mesh's
        /// nonzero weights at Start with Blinkintensity 1; RepeatBlink scales every blink by its
        /// Blinkintensity.
        /// </summary>
        FaceShapeSet DefaultFacePreset;
        /// <summary>
        /// Holds 0..blendShapeCount-1, one entry per shape; FaceResetToExp loops over its length.
        /// </summary>
        int[] FaceFeatShapeID;
        /// <summary>
        /// Baseline weight of every blend shape, captured once at Start after the default face is
        /// applied; every reset writes these values back.
        /// </summary>
        float[] FaceFeatShapeWeight;
        /// <summary>
        /// Step length stored by FixedUpdate; RepeatBlink and DemiTalk read it, so they advance by
        /// the last stored step rather than reading Time themselves.
        /// </summary>
        float dt;
        float FaceChangeCounter;//表情に一時的に切り替わる時間のカウンタ
        int NowExpID;//The preset of the timed emotion that FaceChangeCounter counts down
        
        /// <summary>
        /// One preset: ShapeName, ShapeID and ShapeValue are parallel arrays, so entry k sets the
        /// shape named ShapeName[k] to ShapeValue[k]. The flags decide how CheckExpbool,
        /// FaceEmoteEffect, RepeatBlink and FaceEmoteShowcase treat the preset.
        /// </summary>
        [System.Serializable]
        public class FaceShapeSet
        {
            [Header("表情名　マルチランゲージ対応")]
            [Tooltip("複数のブレンドシェイプを合成して作る表情プリセット名。言語のidは、0-JP,1-ENなど開発環境に応じた自分ルールで設定しましょう")]
            public string FacialExpName;
            public string[] FacialExpName_language;
            [Header("ShapeName,ShapeValueの要素数は同じ数であること")]
            public string[] ShapeName;
            /// <summary>
            /// Filled at Start by GetBlendShapeIndex; an entry is -1 when the mesh has no shape of
            /// that name, and FaceShifter and RepeatBlink skip such entries.
            /// </summary>
            [HideInInspector] public int[] ShapeID;
            [Header("シェイプのウェイト ")]
            [Range(0f, 100f)] public float[] ShapeValue;
            [Header("この表情は顔エディット属性")]
            [Tooltip("一時的に顔エディットを上書きし、他の表情と同時使用したい場合に登録する")]
            public bool FaceEdit;
            [Header("この表情はエフェクト属性")]
            [Tooltip("エフェクト属性は他の表情と独立して使用したい場合に登録する")]
            public bool Effect;
            [Header("この表情実行中は瞬き可")]
            [Tooltip("別系統で実行される瞬きを禁止させたい場合に登録する")]
            public bool CanBlink;
            [Header("まばたきの強度")]
            [Tooltip("カスタム顔で形状が潰れる対策　この変数はFaceEditがtrueのときのみ有効")]
            [Range(0f, 1f)] public float Blinkintensity;
            [Header("この表情実行中は口パク可")]
            [Tooltip("別系統で実行される会話を禁止させたい場合に登録する")]
            public bool CanSpeak;
            
        }

        [Header("まばたきタイマー")]
        [SerializeField] float DuringBlinkTimer = 4;//瞬きを実行する間隔
        /// <summary>
        /// Seconds a blink stays on the face before FaceResetToExp undoes it.
        /// </summary>
        [SerializeField] float BlinkTimer = 0.5f;
        [Header("まばたきに使う表情セット名")]
        [Tooltip("FaceExpPresetのFacialExpNameを指定します。ブレンドシェイプのではない")]
        [SerializeField] string blinkpresetname;
        /// <summary>
        /// Left at 0 when no preset matches blinkpresetname; with duplicate names the last match
        /// wins.
        /// </summary>
        int blinkID;//まばたきに使うプリセットのID
        /// <summary>
        /// Seconds since the last blink began; with the defaults a blink starts about every 4 s and
        /// is held for about 0.5 s of that.
        /// </summary>
        float DuringBlinkCount;
        [Header("確認用：まばたきの代わりにランダムに表情を実行")]
        [SerializeField] bool ExpressionTestmode;
        float BlinkCount;
        bool Blinking;
        /// <summary>
        /// Index into LipID of the lip preset currently on the face, or -1 when the mouth is at its
        /// baseline.
        /// </summary>
        int NowLipID=-1;
        [Header("仮の口パク用プリセット名")]
        [Tooltip("会話時、セットしたIDの表情プリセットをランダムに動作させます。セットしないと無効")]
        [SerializeField] string[] TempLipName;
        /// <summary>
        /// Serialized values are replaced at Start with the preset index matching each TempLipName
        /// entry; an empty array turns DemiTalk off.
        /// </summary>
        [SerializeField] int[] LipID;//会話時に使うプリセット群ID
        /// <summary>
        /// Seconds between mouth changes, clamped to 0.01-3 by SetDemiTalkSpeed.
        /// </summary>
        [SerializeField] float LipTimer = 0.3f;
        float LipCount;
        bool OnSpeak;
        bool ToggleLip;
        [Header("ポーズかどうか(外部から操作か同期させる)")]
        public bool Pause;
        /// <summary>
        /// Set by ProhibitBlink and FaceEmote30min, cleared by ResetParams; while true RepeatBlink
        /// does nothing.
        /// </summary>
        bool NoBlink;
        /// <summary>
        /// Current permissions copied from the last preset passed through CheckExpbool; ResetParams
        /// sets both back to true.
        /// </summary>
        bool CanSpeak;
        bool CanBlink;
        [Header("エフェクト用マスク名")]
        [Tooltip("まばたき、口パクの影響を受けないシェイプのIDを登録する")]
        [SerializeField] string[] MaskShapeName;
        [Tooltip("現在エフェクト表情を適用中か判定する。使用中ならIDを控える、未使用なら－1")]
        int NowEffectID=-1;
        /// <summary>
        /// Blend-shape indices that FaceResetToExp never restores and FaceShifter skips for presets
        /// other than the effect. It starts empty, holds the resolved MaskShapeName indices after
        /// Start when any are named, is replaced by an effect preset's ShapeID array, and is
        /// emptied again when an effect is cleared or a sequence stops.
        /// </summary>
        int[] MaskShapeID = new int[0];
        /// <summary>
        /// Set by FaceEmote30sec, FaceEmote3min and FaceEmote30min; while true FaceEmote3sec is
        /// ignored, RepeatBlink stops and ProhibitBlink only stores its flag. ResetParams clears
        /// it.
        /// </summary>
        bool IsMaximumpriority;


        [Header("連続再生プリセット")]
        [Tooltip("複数の表情を決めた時間で連続で切り替える.ThurusterTPCのアクションにあわせて表情を変えられる")]
        public RapidExpressions[] rapidExpressions;
        /// <summary>
        /// One action-driven sequence: when ThrusterTPC starts the motion named ActionName,
        /// CheckRapidExp plays the presets in FaceExpPresetName one after another.
        /// </summary>
        [System.Serializable]
        public class RapidExpressions
        {
            [Header("連続再生のプリセット名")]
            public string PresetName;
            [SerializeField]
            [Header("順番に再生するFaceExpPresetのプリセット名")]
            [Tooltip("")]
            public string[] FaceExpPresetName;
            /// <summary>
            /// Preset indices resolved from FaceExpPresetName at Start; a name with no match is
            /// logged.
            /// </summary>
            [HideInInspector] public int[] FaceExpPresetNameID;
            /// <summary>
            /// CheckRapidExp reads entry 0 as soon as a sequence starts, so this needs at least one
            /// value.
            /// </summary>
            [SerializeField][Header("順番に再生する際の各インターバル(秒)")]
            [Tooltip("FaceExpPresetNameより数が足りない場合は最後の数が適用される")]
            public float[] IntervalTime;
            [Header("ThurusterTPCの対応アクション名")]
            [Tooltip("ThurusterTPCでmotionData.AnimeMotionNameのアクションが実行されたら再生する")]
            public string ActionName;
            /// <summary>
            /// Index into thurusterTPC.wazaArtsData whose AnimeMotionName equals ActionName;
            /// CheckRapidExp compares it with GetNowMotionNum.
            /// </summary>
            [HideInInspector]public int ActionNameID;
        }
        /// <summary>
        /// If unassigned, Start looks for one on the same GameObject; with none, sequences are
        /// neither set up nor checked.
        /// </summary>
        public ThrusterTPC thurusterTPC;
        /// <summary>
        /// Index of the preset last shown by FaceEmoteShowcase; it starts at 0, so the first call
        /// shows preset 1.
        /// </summary>
        int ShowcaseID;
        /// <summary>連続再生制御用・再生中か</summary>
        [Tooltip("連続再生制御用・再生中か")]
        bool IsRapidExp;
        /// <summary>連続再生制御用・再生するか判定</summary>
        [Tooltip("連続再生制御用・再生するか判定")] int premotionID;
        /// <summary>連続再生制御用・再生するか判定</summary>
        [Tooltip("連続再生制御用・再生するか判定")] int nowmotionID;
        /// <summary>連続再生制御用・再生中の要素数</summary>
        [Tooltip("連続再生制御用・再生中の要素数")] int nowRapidExpID;
        /// <summary>連続再生制御用・再生中の要素数</summary>
        [Tooltip("連続再生制御用・再生中の要素数")] int nowRapidExpNum;
        /// <summary>連続再生制御用・現在再生中の表情タイマー</summary>
        [Tooltip("連続再生制御用・現在再生中の表情タイマー")] float nowRapidExpTimer;
        /// <summary>連続再生制御用・現在再生中の表情タイマー</summary>
        [Tooltip("連続再生制御用・現在再生中の表情タイマー")] float nowRapidExpCount;


        //--- 以下内部処理
        public void Start()
        {
            // Order matters: presets are copied from the database first, names are resolved to
            // indices next, and only then can SetUpDefaultFace apply the default preset and
            // snapshot the baseline.
            SetUpFaceExpPreset();
            SetUpIDfromName();
            SetUpDefaultFace();
            ResetParams();
            if (thurusterTPC == null)
            {
                thurusterTPC = this.GetComponent<ThrusterTPC>();
            }
            // Runs after the ThrusterTPC lookup because it reads wazaArtsData.
            SetuprapidExpressions();
        }
        void SetUpFaceExpPreset()
        {
            // Without a database the presets typed in the inspector are used as they are; with
            // one, those are discarded and rebuilt from its entries.
            if (dataBaseFaceExp == null)
            {
                return;
            }
            FaceExpPreset = new FaceShapeSet[dataBaseFaceExp.FaceExpPreset.Length];
            for (int i = 0; i < dataBaseFaceExp.FaceExpPreset.Length; i++)
            {
                FaceExpPreset[i] = new FaceShapeSet();
                FaceExpPreset[i].FacialExpName = dataBaseFaceExp.FaceExpPreset[i].FacialExpName;
                FaceExpPreset[i].FacialExpName_language = dataBaseFaceExp.FaceExpPreset[i].FacialExpName_language;
                FaceExpPreset[i].ShapeName = dataBaseFaceExp.FaceExpPreset[i].ShapeName;
                FaceExpPreset[i].ShapeValue = dataBaseFaceExp.FaceExpPreset[i].ShapeValue;
                // Sized from ShapeValue while SetUpIDfromName fills it by ShapeName index, so both
                // arrays must have the same length, as the ShapeName header requires.
                FaceExpPreset[i].ShapeID = new int[FaceExpPreset[i].ShapeValue.Length];
                FaceExpPreset[i].FaceEdit = dataBaseFaceExp.FaceExpPreset[i].FaceEdit;
                FaceExpPreset[i].Effect = dataBaseFaceExp.FaceExpPreset[i].Effect;
                FaceExpPreset[i].CanBlink = dataBaseFaceExp.FaceExpPreset[i].CanBlink;
                FaceExpPreset[i].Blinkintensity = dataBaseFaceExp.FaceExpPreset[i].Blinkintensity;
                FaceExpPreset[i].CanSpeak = dataBaseFaceExp.FaceExpPreset[i].CanSpeak;
            }
        }
        void SetUpDefaultFace()
        {
            DefaultFaceNum = -1;
            DefaultFacePreset = new FaceShapeSet();
            if (DefaultFaceName != "")
            {
                for (int i = 0; i < FaceExpPreset.Length; i++)
                {
                    if (DefaultFaceName == FaceExpPreset[i].FacialExpName)
                    {
                        DefaultFaceNum = i;
                        break;
                    }
                }
            }
            // No preset matched, so the current mesh weights become the default: only shapes above
            // 0 are recorded, e.g. weights {0, 30, 0, 100} give ShapeID {1, 3} and ShapeValue {30,
            // 100}.
            if (DefaultFaceNum == -1)
            {
                var indexList = new System.Collections.Generic.List<int>();
                var valueList = new System.Collections.Generic.List<float>();
                for (int currentIndex = 0; currentIndex < FaceRenderer.sharedMesh.blendShapeCount; currentIndex++)
                {
                    if (FaceRenderer.GetBlendShapeWeight(currentIndex) > 0)
                    {
                        indexList.Add(currentIndex);
                        valueList.Add(FaceRenderer.GetBlendShapeWeight(currentIndex));
                    }
                }
                DefaultFacePreset.ShapeID = indexList.ToArray();
                DefaultFacePreset.ShapeValue = valueList.ToArray();
                DefaultFacePreset.Blinkintensity = 1f;
            }
            else
            {
                // The default preset is applied before the snapshot below, so its weights become
                // part of the baseline that resets return to.
                DefaultFacePreset = FaceExpPreset[DefaultFaceNum];
                FaceShifter(DefaultFaceNum);
            }
            FaceExpSetUp();
        }
        void SetUpIDfromName()
        {
            // With no presets the method stops here, so the mask, blinkID and LipID are left as
            // they were.
            if (FaceExpPreset.Length == 0)
            {
                Debug.Log("FaceExpPreset blank ! FaceController is Malfunction.");
                return;
            }
            for (int i = 0; i < FaceExpPreset.Length; i++)
            {
                // Presets set in the inspector have no database to size their hidden ShapeID.
                if (dataBaseFaceExp == null)
                {
                    FaceExpPreset[i].ShapeID = new int[FaceExpPreset[i].ShapeName.Length];
                }
                // Null names are skipped; GetBlendShapeIndex gives -1 for a name the mesh lacks,
                // which later code treats as an entry to skip.
                for (int ii = 0; ii < FaceExpPreset[i].ShapeName.Length; ii++)
                {
                    if (FaceExpPreset[i].ShapeName[ii] != null)
                    {
                        FaceExpPreset[i].ShapeID[ii] = FaceRenderer.sharedMesh.GetBlendShapeIndex(FaceExpPreset[i].ShapeName[ii]);
                    }
                }
            }
            // Each mesh shape name is compared with every mask name, and the first matching mask
            // slot takes that shape's index.
            if (MaskShapeName.Length != 0)
            {
                MaskShapeID = new int[MaskShapeName.Length];
                for (int i = 0; i < FaceRenderer.sharedMesh.blendShapeCount; i++)
                {
                    string shapeName = FaceRenderer.sharedMesh.GetBlendShapeName(i);
                    for (int ii = 0; ii < MaskShapeName.Length; ii++)
                    {
                        if (shapeName == MaskShapeName[ii])
                        {
                            MaskShapeID[ii] = i;
                            break;
                        }
                    }
                }
            }

            // blinkID and LipID are resolved in one pass over the presets; since the outer loop
            // has no break, the last preset with a matching name wins, while the inner break lets
            // one preset fill only the first lip slot with its name.
            LipID = new int[TempLipName.Length];
            for (int i = 0; i < FaceExpPreset.Length; i++)
            {
                if (blinkpresetname == FaceExpPreset[i].FacialExpName)
                {
                    blinkID = i;
                }
                for (int ii = 0; ii < TempLipName.Length; ii++)
                {
                    if (FaceExpPreset[i].FacialExpName == TempLipName[ii])
                    {
                        LipID[ii] = i;
                        break;
                    }
                }
            }
        }
        void SetuprapidExpressions()
        {
            if (thurusterTPC == null)
            {
                return;
            }
            // Step names resolve to the first preset with that name, unlike GetFaceExpPreset,
            // which takes the last.
            for (int i = 0; i < rapidExpressions.Length; i++)
            {
                bool validator = false;
                rapidExpressions[i].FaceExpPresetNameID = new int[rapidExpressions[i].FaceExpPresetName.Length];
                for (int ii = 0; ii < rapidExpressions[i].FaceExpPresetName.Length; ii++)
                {
                    validator = false;
                    for (int j = 0; j < FaceExpPreset.Length; j++)
                    {
                        if (rapidExpressions[i].FaceExpPresetName[ii]== FaceExpPreset[j].FacialExpName)
                        {
                            rapidExpressions[i].FaceExpPresetNameID[ii] = j;
                            validator = true;
                            break;
                        }
                    }
                    if (!validator)
                    {
                        Debug.Log(rapidExpressions[i].FaceExpPresetName[ii] + "の表情IDが見つかりませんでした");
                    }
                }
                validator = false;
                // ActionName is looked up by AnimeMotionName in the ThrusterTPC's wazaArtsData;
                // the first match sets ActionNameID.
                for (int j = 0; j < thurusterTPC.wazaArtsData.Length; j++)
                {
                        if (rapidExpressions[i].ActionName == thurusterTPC.wazaArtsData[j].AnimeMotionName)
                        {
                            rapidExpressions[i].ActionNameID = j;
                        validator = true;
                            break;
                        }
                }
                if (!validator)
                {
                    Debug.Log(rapidExpressions[i].ActionName + "のモーションが見つかりませんでした");
                }
            }
        }

        public void FixedUpdate()
        {
            if (Pause) { return; }
            // In FixedUpdate, Time.deltaTime returns the fixed step, so all counters advance by
            // that amount each call.
            dt = Time.deltaTime;
            // Blinks run first, then the sequence check, which can cancel the timed emotion and
            // reset flags before the countdown below looks at them.
            RepeatBlink();
            CheckRapidExp();
            // A running sequence freezes the timed-emotion countdown; starting one already sets
            // FaceChangeCounter to 0.
            if (!IsRapidExp) { 
                if (FaceChangeCounter > 0) //計測中
                {
                    FaceChangeCounter -= dt;
                    // The emotion ends on the first step that takes the counter below zero: with
                    // During 3 and a 0.02 s step that is about 150 steps. ResetParams then also
                    // clears NoBlink and IsMaximumpriority.
                    if (FaceChangeCounter < 0)//満了なら
                    {
                        FaceResetToExp();
                        FaceChangeCounter = 0;
                        ResetParams();
                    }
                }
            }
            // Runs last so it sees CanSpeak after any reset made this step.
            DemiTalk(OnSpeak);
        }

        void FaceExpSetUp()
        {
            // Sized by the mesh's blendShapeCount, so FaceResetToExp and all baseline lookups
            // cover every shape of the mesh.
            FaceFeatShapeID = new int[FaceRenderer.sharedMesh.blendShapeCount];
            FaceFeatShapeWeight = new float[FaceFeatShapeID.Length];
            for (int i = 0; i < FaceFeatShapeID.Length; i++)
            {
                FaceFeatShapeID[i] = i;
                FaceFeatShapeWeight[i] = FaceRenderer.GetBlendShapeWeight(i);
            }
        }
        /// <summary>
        /// Writes the baseline weight back to every blend shape except those in MaskShapeID, which
        /// undoes blinks, lip poses and timed emotions without touching an active effect or masked
        /// shapes. Each shape is checked against the whole mask, so cost grows with shape count
        /// times mask length.
        /// </summary>
        public void FaceResetToExp()
        {
            for (int i = 0; i < FaceFeatShapeID.Length; i++)
            {
                var Validator = false;
                if (MaskShapeID.Length != 0)
                {
                    for (int j = 0; j < MaskShapeID.Length; j++)
                    {
                        if (i == MaskShapeID[j])
                        {
                            Validator = true;
                        }
                    }
                }
                if (!Validator)
                {
                    FaceRenderer.SetBlendShapeWeight(i, FaceFeatShapeWeight[i]);
                }
            }
        }

        //------------ここまでで停止状態タイマーリセット用------------

        void ResetParams()
        {
            // Restores the permissive defaults: blinking and speech allowed, no blink ban and no
            // priority lock; called at Start, when a timed emotion expires, when a sequence starts
            // and when it stops.
            NoBlink = false;
            IsMaximumpriority = false;
            CanSpeak = true;
            CanBlink = true;
        }
        //------------以下メッシュの表情を書き換える------------
        /// <summary>
        /// 根拠のないシェイプ操作
        /// </summary>
        public void SimpleFaceShifter(int ShapeID, float Weightnum)
        {
            if (FaceRenderer == null)
            {
                return;
            }
            // Writes one weight directly, bypassing the mask, the flags and every timer; the next
            // reset restores the baseline unless the shape is masked.
            FaceRenderer.SetBlendShapeWeight(ShapeID, Weightnum);
        }
        /// <summary>
        /// Applies preset index a to the mesh, leaving shapes outside the preset as they are; it
        /// checks no range, so callers clamp a first. Entries with ID -1 are skipped, and masked
        /// shapes are skipped unless a is the current effect, which lets the effect preset rewrite
        /// its own masked shapes.
        /// </summary>
        public void FaceShifter(int a)
        {
            FaceShapeSet exp = FaceExpPreset[a];
            for (int i = 0; i < exp.ShapeID.Length; i++)
            {
                if (exp.ShapeID[i] >= 0)
                {
                    bool mask = false;
                    if (MaskShapeID.Length != 0&& a!=NowEffectID)
                    {
                        for (int ll = 0; ll < MaskShapeID.Length; ll++)
                        {
                            if (exp.ShapeID[i] == MaskShapeID[ll])
                            {
                                mask = true;
                                Debug.Log(exp.ShapeName[i] +" is masked");
                            }
                        }
                    }
                    else
                    {
                        mask = false;
                    }
                    if (!mask)
                    {
                        FaceRenderer.SetBlendShapeWeight(exp.ShapeID[i], exp.ShapeValue[i]);
                    }
                }
            }
        }
        //表情プリセットを確認して連動すべき値を設定(FaceShifter前に実行が望ましい)
        void CheckExpbool(int a)
        {
            // Before a new effect replaces the current one, the old effect's shapes go back to the
            // baseline, since the mask protecting them is about to be swapped.
            FaceShapeSet exp = FaceExpPreset[a];
            if (NowEffectID != -1 && exp.Effect)
            {
                for (int i = 0; i < FaceExpPreset[NowEffectID].ShapeID.Length; i++)
                {
                    if (FaceExpPreset[NowEffectID].ShapeID[i] >= 0) { FaceRenderer.SetBlendShapeWeight(FaceExpPreset[NowEffectID].ShapeID[i], FaceFeatShapeWeight[FaceExpPreset[NowEffectID].ShapeID[i]]); }
                }
            }
            if (exp.Effect)
            {
                NowEffectID = a;
                MaskShapeID = exp.ShapeID;
            }
            // The new preset's permissions replace the current ones; if it forbids speech or
            // blinking, the face is reset so a lip pose or blink already showing is removed, and
            // then the effect is reapplied on top.
            CanSpeak = exp.CanSpeak;
            CanBlink = exp.CanBlink;
            if (!CanSpeak || !CanBlink)
            {
                FaceResetToExp();
            }
            if (NowEffectID != -1)
            {
                FaceShifter(NowEffectID);
            }
        }

        /// <summary>
        /// exp = FaceExpPreset の表情プリセット IDでの実行
        /// During = 秒（正直ほぼ無限大に実質無期限でできる)
        /// </summary>
        public void FaceShifterDuring(int a, float During)
        {
            // Applies the preset and starts the countdown; it neither clamps a nor runs
            // CheckExpbool, so calling it directly leaves permissions and the effect state
            // untouched. NowExpID is kept so a blink that ends mid-emotion can reapply this
            // preset.
            if (FaceRenderer == null)
            {
                return;
            }
            FaceShifter(a);
            NowExpID = a;
            FaceChangeCounter = During;
        }

        public void RepeatBlink()
        {
            // Every guard also stops the blink hold timer below, so a blink begun before a guard
            // turned on is not counted down until the guards clear.
            if (NoBlink) { return; }
            if (!CanBlink) { return; }
            if (IsMaximumpriority) { return; }
            if (IsRapidExp) { return; }
            DuringBlinkCount += dt;
            // Example with defaults: the counter passes 4 s, a blink is applied and held for 0.5
            // s, while this counter restarts at once, so blinks begin about every 4 s.
            if (DuringBlinkCount > DuringBlinkTimer)
            {
                DuringBlinkCount = 0;
                FaceShapeSet exp = FaceExpPreset[blinkID];
                // The default face's intensity scales the blink: intensity 0.5 turns a blink value
                // of 100 into 50. The blink writes straight to the mesh, so it ignores the mask.
                float intensity = DefaultFacePreset.Blinkintensity;
                if (ExpressionTestmode)
                {
                    intensity = 1;
                    do
                    { //エフェクト表情と顔エディット表情以外をランダムで再生する
                        // Random.Range with int arguments excludes the upper bound, so every
                        // preset can be picked here. If every preset is FaceEdit or Effect, this
                        // loop never ends.
                        exp = FaceExpPreset[Random.Range(0, FaceExpPreset.Length)];
                    } while (exp.FaceEdit || exp.Effect);
                }
                for (int i = 0; i < exp.ShapeID.Length; i++)
                {
                    if (exp.ShapeID[i] >= 0)
                    {
                        FaceRenderer.SetBlendShapeWeight(exp.ShapeID[i], exp.ShapeValue[i]*intensity);
                    }
                }
                Blinking = true;
            }
            // Once a blink has been applied, the face is held for BlinkTimer seconds and then
            // reset, with the mask still respected, and a timed emotion still running is put back.
            if (Blinking) { BlinkCount += dt; }
            if (BlinkCount > BlinkTimer)
            {
                BlinkCount = 0;
                Blinking = false;
                FaceResetToExp();
                if (FaceChangeCounter > 0) { FaceShifter(NowExpID); }
            }
        }


        //----------------------------------以下簡易操作
        /// <summary>
        /// (-1)でプリセットを解除する（自分で適用させた表情に戻る）
        /// それ以外はFaceShifter(x)と同じ
        /// </summary>
        public void FaceEmoteEffect(int a)
        {
            // Passing -1 clears the effect by setting its shapes back to the snapshot weights, and
            // then removes the mask.
            if (NowEffectID == -1 && a == -1) { return; }
            if (a == -1)
            {//強制解除なら
                for (int i = 0; i < FaceExpPreset[NowEffectID].ShapeID.Length; i++)
                {
                    if (FaceExpPreset[NowEffectID].ShapeID[i] >= 0) { FaceRenderer.SetBlendShapeWeight(FaceExpPreset[NowEffectID].ShapeID[i], FaceFeatShapeWeight[FaceExpPreset[NowEffectID].ShapeID[i]]); }
                }
                NowEffectID = -1;
                MaskShapeID = new int[0];
                return;
            }
            // Out-of-range indices clamp to the nearest preset, e.g. -3 gives 0 and 12 with ten
            // presets gives 9.
            a = Mathf.Clamp(a, 0, FaceExpPreset.Length - 1);
            FaceShapeSet exp = FaceExpPreset[a];
            if (NowEffectID != -1 && exp.Effect)
            {
                for (int i = 0; i < FaceExpPreset[NowEffectID].ShapeID.Length; i++)
                {
                    if (FaceExpPreset[NowEffectID].ShapeID[i] >= 0) { FaceRenderer.SetBlendShapeWeight(FaceExpPreset[NowEffectID].ShapeID[i], FaceFeatShapeWeight[FaceExpPreset[NowEffectID].ShapeID[i]]); }
                }
            }
            // Only an Effect preset changes anything; any other index returns without writing. The
            // effect's shapes become the mask, so later resets and presets keep them.
            if (exp.Effect)
            {
                NowEffectID = a;
                MaskShapeID = exp.ShapeID;
                for (int i = 0; i < exp.ShapeID.Length; i++)
                {
                    FaceRenderer.SetBlendShapeWeight(exp.ShapeID[i], exp.ShapeValue[i]);
                }
            }
        }       
        /// <summary>
        /// 機能は置いておくが、改めて記述する場合はこれを一見するように
        /// もし未定義のIDをセットしてしまった場合、０番目（ニュートラル）になる
        /// </summary>
        public void FaceEmote3sec(int a)
        {
            // Ignored while a 30 s or longer emotion holds priority; the other FaceEmote methods
            // and the name-based ones do not check the lock and set or clear it themselves.
            if (IsMaximumpriority) { return; }
            a=Mathf.Clamp(a, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            FaceShifterDuring(a, 3);
            IsMaximumpriority = false;
        }
        public void FaceEmote15sec(int a)
        {
            // Unlike FaceEmote3sec there is no priority check: this replaces even a long emotion
            // and drops its lock.
            a = Mathf.Clamp(a, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            FaceShifterDuring(a, 15);
            IsMaximumpriority = false;
        }
        public void FaceEmote30sec(int a)
        {
            a = Mathf.Clamp(a, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            FaceShifterDuring(a, 30);
            // Priority is set after the call, so from now on FaceEmote3sec is refused and blinking
            // stops until the 30 s run out.
            IsMaximumpriority = true;
        }
        public void FaceEmote3min(int a)
        {
            a = Mathf.Clamp(a, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            FaceShifterDuring(a, 180);
            IsMaximumpriority = true;
        }
        public void FaceEmote30min(int a)
        {
            a = Mathf.Clamp(a, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            // Blinking is banned as well; ResetParams lifts the ban when the 1800 s expire.
            NoBlink = true;
            FaceShifterDuring(a, 1800);
            IsMaximumpriority = true;
        }

        /// <summary>
        /// プリセットシェイプ名(a)を指定する、IDのアサインが切り替わった際に、内容を変えずに切り替わるので推奨（ミス起こしにくい）
        /// 無期限で実行したり、時間を決められるが、顔エディット独立シェイプは個別に実行が必要
        /// </summary>
        public void FaceShifterNameDuring(string Name,float During)
        {
            // Unknown names do nothing, and the clamp cannot change a found index. No priority
            // check is made and the lock is cleared, so a long emotion can be replaced by name.
            var id = GetFaceExpPreset(Name);
            if (id == -1)
            {
                return;
            }
            var a= Mathf.Clamp(id, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            FaceShifterDuring(a, During);
            IsMaximumpriority = false;
        }
        /// <summary>
        /// Returns the index of the last preset whose FacialExpName equals Name, or -1; the loop
        /// has no break, so with duplicate names the later one is used.
        /// </summary>
        int GetFaceExpPreset(string Name)
        {
            int i = -1;
            for (int ii = 0; ii < FaceExpPreset.Length; ii++)
            {
                if (Name == FaceExpPreset[ii].FacialExpName)
                {
                    i = ii;
                }
            }
            return i;
        }
        public void FaceEmoteName3sec(string Name)
        {
            // Same as FaceEmote3sec by index except that it ignores and clears the priority lock.
            var id = GetFaceExpPreset(Name);
            if (id == -1)
            {
                return;
            }
            var a = Mathf.Clamp(id, 0, FaceExpPreset.Length - 1);
            CheckExpbool(a);
            FaceShifterDuring(a, 3);
            IsMaximumpriority = false;
        }

        public void ProhibitBlink(bool a)
        {
            // The flag is always stored; the face is only reset when blinking is re-allowed and no
            // priority emotion is running, which removes a blink pose left on the face.
            NoBlink = a;
            if (IsMaximumpriority)
            {
                return;
            }
            if (!NoBlink) { FaceResetToExp(); }
        }

        public bool CheckCanTalk() { return CanSpeak; }
        /// <summary>
        /// エフェクト扱いで適用している表情IDを返す（なければ-1を）
        /// </summary>
        public int CheckNowEffect()
        {
            return NowEffectID;
        }
        /// <summary>
        /// Only stores the request; DemiTalk acts on it at the next FixedUpdate.
        /// </summary>
        public void SetDemiTalk(bool a) { OnSpeak = a; }

        public void SetDemiTalkSpeed(float TalkSpeed)
        {
            // E.g. 5 becomes 3 and 0 becomes 0.01; the new value is used once the current mouth
            // interval runs out.
            TalkSpeed = Mathf.Clamp(TalkSpeed, 0.01f, 3.0f);
            LipTimer = TalkSpeed;
        }
        void DemiTalk(bool a)
        {
            // No lip presets means no lip movement at all.
            if (LipID.Length == 0) { return; }
            // A speech request while speech is forbidden returns without touching the mouth state
            // or timers.
            if (a && !CanSpeak) { return; }
            if (IsRapidExp) { return; }
            if (!CanSpeak) { a = false; }
            if (a)
            {
                // The mouth changes when the countdown reaches zero; with LipTimer 0.3 it
                // alternates closed and open every 0.3 s, a full cycle every 0.6 s, and the first
                // change after a start closes the mouth.
                LipCount -= dt;
                if (LipCount > 0) { return; }
                OnSpeak = true;
                LipCount = LipTimer;
                // The previous lip preset's shapes go back to baseline before the next one is
                // chosen.
                if (NowLipID > -1)
                {
                    FaceShapeSet exp = FaceExpPreset[LipID[NowLipID]];
                    for (int i = 0; i < exp.ShapeID.Length; i++)
                    {
                        if (exp.ShapeID[i] >= 0) { FaceRenderer.SetBlendShapeWeight(exp.ShapeID[i], FaceFeatShapeWeight[exp.ShapeID[i]]); }
                    }
                }
                ToggleLip = !ToggleLip;
                // Random.Range with int bounds excludes the upper one, so the index always fits
                // LipID; it is drawn on every change but only used on open phases.
                int nextLipID = Random.Range(0, LipID.Length);
                if (ToggleLip)
                {
                    NowLipID = -1;
                }
                else
                {
                    NowLipID = nextLipID;
                    FaceShapeSet exp = FaceExpPreset[LipID[NowLipID]];
                    for (int i = 0; i < exp.ShapeID.Length; i++)
                    {
                        FaceRenderer.SetBlendShapeWeight(exp.ShapeID[i], exp.ShapeValue[i]);
                    }
                }
            }
            else
            {//a == false で通過
                // Stopping resets the toggle and countdown, so the next speech begins at once with
                // a closed phase, and restores whatever lip shape was showing.
                ToggleLip = false;
                OnSpeak = false;
                LipCount = 0;
                if (NowLipID > -1)
                {
                    FaceShapeSet exp = FaceExpPreset[LipID[NowLipID]];
                    for (int i = 0; i < exp.ShapeID.Length; i++)
                    {
                        if (exp.ShapeID[i] >= 0) { FaceRenderer.SetBlendShapeWeight(exp.ShapeID[i], FaceFeatShapeWeight[exp.ShapeID[i]]); }
                    }
                }
                NowLipID = -1;
            }
        }

        /// <summary>
        /// デフォルト設定.指定のプリセットのIDを返す。指定がないなら初期表情のIDは自動的に引き渡される.登録されてない状態は-1
        /// </summary>
        public int CheckDeaultFace() { return DefaultFaceNum; }
        /// <summary>
        /// ポーズ指定(トグルではない)
        /// 自身のポーズを操作する場合は即時停止や再開が必要なため[Pause]はオフにすること
        /// </summary>
        public void SetPause(bool a) { Pause = a; }
        /// <summary>
        /// ポーズオンオフ切り替え
        /// </summary>
        public void TogglePause() { Pause = !Pause; }
        
        /// <summary>
        /// Polls the current motion index each FixedUpdate and compares it with the previous one. A
        /// sequence starts only when the motion changes from -1 to another value, taking the first
        /// RapidExpressions entry with that ActionNameID; a change between two motions starts
        /// nothing, and a running sequence continues to its end even if the motion stops.
        /// </summary>
        public void CheckRapidExp()
        {
            if (thurusterTPC == null)
            {
                return;
            }
            nowmotionID = thurusterTPC.GetNowMotionNum();
            if (nowmotionID != premotionID)
            {
                if (nowmotionID != -1&& premotionID == -1)
                {
                    for (int i = 0; i < rapidExpressions.Length; i++)
                    {
                        if (rapidExpressions[i].ActionNameID == nowmotionID)
                        { 
                            // Starting clears the talk request, the timed emotion and all flags,
                            // then shows step 0 as the effect, so FaceShifter bypasses the mask
                            // for it.
                            IsRapidExp = true;
                            OnSpeak = false;
                            FaceResetToExp();
                            FaceChangeCounter = 0;
                            ResetParams();
                            nowRapidExpID = i;
                            nowRapidExpNum = 0;
                            nowRapidExpTimer = rapidExpressions[i].IntervalTime[0];
                            nowRapidExpCount = 0;
                            NowEffectID = rapidExpressions[nowRapidExpID].FaceExpPresetNameID[0];
                            FaceShifter(NowEffectID);
                            break;
                        }
                    }
                }
            }
            else
            {
                if (IsRapidExp)
                {
                    // Steps only advance on calls where the motion index is unchanged; this reads
                    // Time.deltaTime directly rather than dt.
                    nowRapidExpCount += Time.deltaTime;
                    if (nowRapidExpCount > nowRapidExpTimer)
                    {
                        nowRapidExpNum ++;
                        if (nowRapidExpNum < rapidExpressions[nowRapidExpID].FaceExpPresetNameID.Length)
                        {
                            // Intervals past the array's end reuse the last: three steps with
                            // IntervalTime {0.5, 1.0} show for 0.5, 1.0 and 1.0 s, about 2.5 s in
                            // all before StopExp.
                            int i = Mathf.Clamp(nowRapidExpNum,0, rapidExpressions[nowRapidExpID].IntervalTime.Length-1);
                            nowRapidExpTimer = rapidExpressions[nowRapidExpID].IntervalTime[i];
                            nowRapidExpCount = 0;
                            FaceResetToExp();
                            NowEffectID= rapidExpressions[nowRapidExpID].FaceExpPresetNameID[nowRapidExpNum];
                            FaceShifter(NowEffectID);
                        }
                        else
                        {
                            StopExp();
                        }
                    }
                }
            }
            // Stored on every call, also when a motion change started nothing.
            premotionID = nowmotionID;
        }

        /// <summary>
        /// Ending a sequence also clears NowEffectID and the mask, so an effect that was active
        /// or that a step set is dropped and its shapes return to the snapshot.
        /// </summary>
        public void StopExp()
        {
            IsRapidExp = false;
            nowRapidExpID = -1;
            nowRapidExpCount = 0;
            NowEffectID = -1;
            MaskShapeID = new int[0];
            FaceResetToExp();
            ResetParams();
        }

        /// <summary>
        /// Advances to the next preset with wraparound and plays it for 3 s through FaceEmote3sec,
        /// so it is refused while a priority emotion runs. The blink preset and FaceEdit presets
        /// are skipped by one step only: with blinkID 2 and presets 2 and 3 both excluded, index 3
        /// is still played.
        /// </summary>
        public void FaceEmoteShowcase()
        {
            ShowcaseID++;
            if (ShowcaseID > FaceExpPreset.Length-1)
            {
                ShowcaseID = 0;
            }
            if (ShowcaseID==blinkID||FaceExpPreset[ShowcaseID].FaceEdit)//リップと顔エディットは除外
            {
                ShowcaseID++;
            }
            if (ShowcaseID > FaceExpPreset.Length - 1)
            {
                ShowcaseID = 0;
            }
            FaceEmote3sec(ShowcaseID);
        }
    }
}

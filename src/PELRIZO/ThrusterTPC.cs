/*
 * Moves a Rigidbody character in third person, switching between walking and thruster hover, and
 * plays animator-driven moves that can push the body with physics forces. Update only collects
 * key-down presses. FixedUpdate consumes them once per physics step and then runs a fixed chain of
 * calls: control lock and drag, input, grounding, turning toward the camera, move force, foot
 * dust, jump phases, boost, arm draw and holster timers, move pushes, and IK weights. The steps
 * are coupled through shared fields. MotiontransitionCount and CanControl lock input while a move
 * plays, and NowMotionNum is not -1 while a move plays, which blocks jump and boost. IsBoost
 * freezes the input direction in xycache, and jumpsequence holds the facing direction during the
 * wind-up and ascent. Awake and Start must run first, because they build the animator hashes, aim
 * IDs, audio objects and effect lists that every later step reads.
 */
using System.Collections.Generic;
using UnityEngine;






namespace PELRIZO
{
    /// <summary>
    /// Start always takes the Rigidbody with GetComponent. It takes CameraControll the same way
    /// when none is assigned, and it instantiates SEFootPrefab and SEFlyPrefab without a null
    /// check, so both prefabs are required. Awake takes IKactiver from the animator's GameObject.
    /// </summary>
    public class ThrusterTPC : MonoBehaviour
    {
        /// <summary>
        /// Each physics step reads the current camera transform, the lock state, the pivot rotation
        /// and the IK target transforms from this component. SetPause and TogglePause copy the
        /// pause flag into it.
        /// </summary>
        [SerializeField]
        [Header("カメラコントローラをセット")]
        [Tooltip("複数視点のカメラを制御すコンポーネントです。メソッドでカメラを切り替えられます。指定しないと自動取得")]
        private CameraControll cameraControll;

        /// <summary>
        /// FixedUpdate replaces this with cameraControll.GetNowCamTransform() on every step, before
        /// movement runs. DirectionAdjustCam reads its yaw when MovebyCam is false, and LerpFlont
        /// reads its forward vector.
        /// </summary>
        [Tooltip("カメラ座標（向き）はTPS移動と回転にcameraControllから参照する。カメラがプレイヤーの子階層にありプレイヤーの周りを回転する想定で、更にカメラの向きを変更するのに使います。カメラアセットを変える場合は、相当する座標を用いる必要があります")]
        private Transform cameraTransform;




        /// <summary>
        /// Awake falls back to the Animator on this GameObject, then sets
        /// keepAnimatorStateOnDisable so that the layer weights and the current state survive the
        /// component being disabled.
        /// </summary>
        [SerializeField]
        [Header("アニメーターをセット")]
        [Tooltip("")]
        private Animator animator;


        //武器取ったり外したりはアニメーターのコンストレイントウエイトをアニメーションで操作する
        //武器取る時
        //左右の手持ちレイヤーがアクティブでない時、武器取り持ちレイヤーを再生後、手持ちレイヤーをアクティブに
        //武器外す時
        //左右の手持ちレイヤーがアクティブの時、手持ちレイヤーを再生後、手持ちレイヤーをオフ

        //左右どちらを選んでも片手で戦うスタイルなのでコンボ演出入れば左右切り替えは不要
        private bool RArmActive;
        /// <summary>
        /// RArmActive (above) and LArmActive change only in ArmTransion, when a transition timer
        /// runs out. They go from false to true after a draw and from true to false after a
        /// holster.
        /// </summary>
        private bool LArmActive;

        /// <summary>
        /// These flags are set by the Begin and End methods and cleared when the matching countdown
        /// reaches zero. While either flag is true, no other arm transition and no pose can start.
        /// </summary>
        private bool RArmTransion;
        private bool LArmTransion;
        /// <summary>
        /// ArmTransion sets this layer's weight to 1 when a draw completes. RArmEnd sets it to 0 at
        /// the moment a holster starts.
        /// </summary>
        [SerializeField]
        [Header("右手武器構え状態のレイヤー名")]
        [Tooltip("右手武器構え状態にするアニメーターのレイヤー名。このレイヤーのウエイトが1になると右手武器のコンストレイントがアクティブになる")]
        private string RArmName = "RArm";

        /// <summary>
        /// Start hashes this name as a full path behind BaseLayerName, so the state must sit in the
        /// layer of that name.
        /// </summary>
        [SerializeField]
        [Header("右手武器構え開始モーション名")]
        [Tooltip("右手武器構え状態にするモーション名。右手武器に設定されたモーションが再生されると、その前にこのモーションが再生され、右手武器構え状態のレイヤーがアクティブになる")]
        private string RArmBeginName = "RArmBegin";

        /// <summary>
        /// RArmCount counts down from this value. When it reaches zero, the layer weight becomes 1,
        /// RArmActive becomes true and the animator crossfades back to the default state.
        /// </summary>
        [SerializeField]
        [Header("右手武器構え開始モーション時間")]
        [Tooltip("この時間後にRArmNameのレイヤーウエイトが1になる")]
        private float RarmBeginTime = 1.0f;

        [SerializeField]
        [Header("右手武器構え解除モーション名")]
        [Tooltip("右手武器構え状態を解除するモーション名")]
        private string RArmEndName = "RArmEnd";

        /// <summary>
        /// The layer weight already drops to 0 when RArmEnd starts. This time delays only the
        /// clearing of RArmActive and the crossfade back to the default state.
        /// </summary>
        [SerializeField]
        [Header("右手武器構え解除モーション時間")]
        [Tooltip("この時間後にRArmNameのレイヤーウエイトが0になる")]
        private float RarmEndTime = 1.0f;


        /// <summary>
        /// This works like RArmName for the left hand. LArmEnd sets the weight to 0 immediately,
        /// and ArmTransion sets it to 1 once LarmBeginTime has run out.
        /// </summary>
        [SerializeField]
        [Header("左手武器構え状態のレイヤー名")]
        [Tooltip("左手武器構え状態にするアニメーターのレイヤー名。このレイヤーのウエイトが1になると左手武器のコンストレイントがアクティブになる")]
        private string LArmName = "LArm";

        [SerializeField]
        [Header("左手武器構え開始モーション名")]
        [Tooltip("左手武器構え状態にするモーション名")]
        private string LArmBeginName = "LArmBegin";

        [SerializeField]
        [Header("左手武器構え開始モーション時間")]
        [Tooltip("この時間後にLArmNameのレイヤーウエイトが1になる")]
        private float LarmBeginTime = 1.0f;

        [SerializeField]
        [Header("左手武器構え解除モーション名")]
        [Tooltip("左手武器構え解除するモーション名")]
        private string LArmEndName = "LArmEnd";

        /// <summary>
        /// LArmCount counts down from this value after LArmEnd starts. When it runs out, LArmActive
        /// is cleared and the default state is crossfaded in.
        /// </summary>
        [SerializeField]
        [Header("左手武器構え開始モーション時間")]
        [Tooltip("この時間後にLArmNameのレイヤーウエイトが0になる")]
        private float LarmEndTime = 1.0f;

        /// <summary>
        /// Every state hash built in Awake and Start (default, arm begin and end, and every move)
        /// uses this name as its path prefix.
        /// </summary>
        [SerializeField]
        [Header("Base Layer Name")]
        [Tooltip("基本モーション用のレイヤー=Baseレイヤーとする。")]
        private string BaseLayerName = "Base Layer";
        /// <summary>
        /// When IsWalk is true, WalkSlide sets this layer's weight to 1 and the slide layer's
        /// weight to 0. When IsWalk is false it does the reverse. WalkSlideOff can set both weights
        /// to 0.
        /// </summary>
        [SerializeField]
        [Header("Walk Layer Name")]
        [Tooltip("歩行モーション用レイヤー名をセット。歩行時はスライド移動はせずこのレイヤーのモーションで足が動く。")]
        private string WalkLayerName = "Bipedal";
        [SerializeField]
        [Header("Slide Layer Name")]
        [Tooltip("スラスター移動用のレイヤー")]
        private string SlideLayerName = "Slide";
        /// <summary>
        /// The animator crossfades to this state after each arm transition (over 0.2 s) and when a
        /// move ends (over 0.5 s).
        /// </summary>
        [SerializeField]
        [Header("Default State Name")]
        [Tooltip("Base Layer内のデフォルトステート名")]
        private string DefaultStateName = "SlideMove_ground";



        /// <summary>
        /// Start computes these hashes and layer indices once, so renaming a layer or state at
        /// runtime has no effect.
        /// </summary>
        private int RArmBeginHash;
        private int RArmEndHash;
        private int RArmLayerIndex;
        private int LArmBeginHash;
        private int LArmEndHash;
        private int LArmLayerIndex;

        /// <summary>
        /// This holds the seconds left in the current right-arm transition. ArmTransion counts it
        /// down, and SetPose refuses right-hand weapon moves while it is positive.
        /// </summary>
        private float RArmCount;
        private float LArmCount;
        /// <summary>
        /// Awake hashes "BaseLayerName.DefaultStateName" into this value.
        /// </summary>
        private int DefaultStateHash;

        private int WalkLayerIndex;
        private int SlideLayerIndex;
        /// <summary>
        /// Start sets this to true, and the Q key toggles it. While it is true, the move force uses
        /// WalkSpeed, foot dust from stick input is suppressed, the hover loop sound stops, and
        /// boosting cannot start.
        /// </summary>
        [Header("[確認用]歩行")]
        [Tooltip("歩行時の制限、移動速度がwalkspeedになる、土煙がでない、ブーストがでない")]
        private bool IsWalk;

        /// <summary>
        /// This is the hover force at full stick. Start also stores its reciprocal in
        /// divisionDefaultSpeed, which scales the hover animator parameters.
        /// </summary>
        [SerializeField]
        [Header("ホバー移動速度")]
        [Tooltip("ホバー移動速度。0以下は不可")]
        public float DefaultSpeed = 15f;

        [SerializeField]
        [Header("歩行速度")]
        [Tooltip("歩行速度。0以下は不可")]
        public float WalkSpeed = 8f;

        /// <summary>
        /// LerpFlont uses this as a per-second slerp rate: at a 0.02 s step with 1.5, each step
        /// covers 3% of the remaining turn. It also passes this value to SetCameraReset.
        /// </summary>
        [SerializeField]
        [Header("正面旋回速度")]
        [Tooltip("movebycam=trueの場合、移動するとカメラ正面を向く")]
        private float RotateSpeed = 1.5f;

        /// <summary>
        /// SetJump applies this once as an impulse when the wind-up ends. During the powered ascent
        /// it then applies 1.8 times this value as a continuous force.
        /// </summary>
        [SerializeField]
        [Header("ジャンプ力")]
        [Tooltip("ジャンプ力。0以下は不可")]
        public float jumpForce = 5f;


        /// <summary>
        /// This is how long a boost burn lasts. The cooldown counter is set to ThrustCooldownTimer
        /// + ThrustTimer, so with 1 s and 0.5 s the next boost can start 1.5 s after the last one
        /// began.
        /// </summary>
        [SerializeField]
        [Header("ブーストの継続時間とクールダウンタイム(秒)")]
        [Tooltip("スラスター(ブースト)エフェクトを出す時間と連続で出せる時間")]
        private float ThrustTimer = 1.0f;

        /// <summary>
        /// This is the extra wait after the burn ends. It defaults to 0, which lets a new boost
        /// start as soon as the burn is over. SetBoostCooldownTimer clamps it to 0.1–2.5.
        /// </summary>
        [SerializeField]
        [Header("ブーストの継続時間とクールダウンタイム(秒)")]
        [Tooltip("スラスター(ブースト)エフェクトを出す時間と連続で出せる時間")]
        private float ThrustCooldownTimer;

        /// <summary>
        /// The move force is multiplied by this while boosting. With a hover force of 15 and 1.5,
        /// the boosted force is 22.5.
        /// </summary>
        [SerializeField]
        [Header("ブーストの加速倍率")]
        [Tooltip("ブーストすると移動速度に乗算します")]
        public float BoostAddSpeed = 1.5f;

        /// <summary>
        /// FixedUpdate copies this into rb.drag while control is free. While a move locks control
        /// it uses 40% of the value, so 0.5 becomes 0.2 and pushes carry further.
        /// </summary>
        [SerializeField]
        [Header("移動減衰度")]
        [Tooltip("移動は摩擦と慣性を伴わせられます")]
        public float drag = 0.5f;

        /// <summary>
        /// SetMoveVector2 compares this limit with the angle between world up and the normal hit by
        /// a one-unit linecast along the move direction.
        /// </summary>
        [Header("最大登坂角度")]
        [Tooltip("足元の地面が上り坂な場合、最大登坂角度以下なら(addforceを補正して減速せず)登れます。")]
        public float slopeLimit = 45;

        /// <summary>
        /// The y component of the move force, projected onto the hit surface, is multiplied by this
        /// value to lift the capsule up ramps.
        /// </summary>
        [SerializeField]
        [Header("坂を登るためのトルク")]
        [Tooltip("y補正ベクトルを増加させないと上り坂がカプセルコライダーの底面に当たれば減速してしまう")]
        private float slopeclimbvalue = 2.5f;

        [SerializeField]
        [Header("ジャンプに使うパラメータ名")]
        [Tooltip("アニメーターのジャンプアニメーションに使うパラメータ名")]
        private string IsJumpParamName = "jump";

        [SerializeField]
        [Header("通常移動に使うパラメータ名")]
        [Tooltip("アニメーターの通常移動アニメーションに使うパラメータ名")]
        private string vectorxName = "x";

        [SerializeField]
        [Header("通常移動に使うパラメータ名")]
        [Tooltip("アニメーターの通常移動アニメーションに使うパラメータ名")]
        private string vectoryName = "y";

        /// <summary>
        /// The grounding ray starts at transform.position and points straight down, so this length
        /// must reach past the feet measured from the pivot.
        /// </summary>
        [SerializeField]
        [Header("接地判定高さ")]
        [Tooltip("接地判定に使うレイキャストの足の下までの距離。地形の起伏が激しい場合は多めに設定したほうがいいかも")]
        private float raycastfootlevel = 1.2f;

        /// <summary>
        /// SetSlideBoost sets this when a burn starts and clears it when the burn ends. While it is
        /// true, the input is replaced by xycache, the direction is not recomputed, the air halving
        /// is skipped and the slope lift can only grow.
        /// </summary>
        private bool IsBoost;
        private bool IsGrounded;
        /// <summary>
        /// This holds IsGrounded from the previous SetJump call. Awake sets it to true so that the
        /// first grounded step is not taken as a landing.
        /// </summary>
        private bool preIsGrounded;

        [Tooltip("プレイヤーの足元前方にレイキャストで接地面の傾斜を取得し、記録する")]
        private float slopeAngle;

        /// <summary>
        /// This is the force applied by SetMoveVector2. Its y component persists between steps,
        /// which lets a boost keep the largest lift it has reached.
        /// </summary>
        [Tooltip("プレイヤーの足元の傾斜により補正された移動ベクトルを保持する")]
        private Vector3 MoveSlope;

        [SerializeField]
        [Header("(任意)スラスターゲージ")]
        [Tooltip("スラスターの使用時間をUIに表示できます。他のパラメータにも使えます")]
        private UIRadialGauge CoolDownThruster;


        /// <summary>
        /// Start fetches this and forces extrapolation, continuous dynamic collision detection and
        /// the configured drag.
        /// </summary>
        [Tooltip("カメラのジッターに対策するため、InterpolationはExtrapolateに、Collision DetectionはContinuous Dynamicにすること")]
        private Rigidbody rb;




        /// <summary>
        /// This is the index into wazaArtsData of the move now playing, or -1 when none is playing.
        /// Jumping and boosting both require -1, and AddForceMotion does nothing while it is -1.
        /// </summary>
        private int NowMotionNum = -1;


        [SerializeField]
        [Header("Waza(Arts) database")]
        [Tooltip("If set, it will be copied to wazaArtsData at runtime")]
        public Database_BMGWaza database_BMGWaza;

        [SerializeField]
        [Header("ワザ(アーツ)の設定")]
        [Tooltip("当アセットにおいて「ワザ(アーツ)」とは、SetPoseメソッドで呼び出されるアニメーションと、同時に生成されるエフェクト・移動ベクトルなどの総称です。")]
        public Database_BMGWaza.WazaArtsData[] wazaArtsData;

        [SerializeField]
        [Header("移動方向を向く設定にする")]
        [Tooltip("カメラはキャラを中心に360度全方向に回転できますが、trueにするとキャラは前後移動時に画面正面に向きます。")]
        public bool MovebyCam = true;

        [SerializeField]
        [Header("常に正面を向く")]
        [Tooltip("強制的にカメラの方向を向きます")]
        public bool AlwaysForward = true;

        /// <summary>
        /// NowPushID indexes the current pusher of the playing move. PushSequence is 0 while
        /// pushing, 1 while waiting out the pusher's Duration, and -1 when no pushers remain.
        /// pushCount and DurationCount are those two countdowns. preGravity holds useGravity from
        /// before the move and is restored when the move ends.
        /// </summary>
        private int NowPushID;
        private int PushSequence;
        private float pushCount;
        private float DurationCount;
        private bool preGravity;
        private bool PushAim;

        /// <summary>
        /// Start builds these hashes in the same order as wazaArtsData, so a move index selects its
        /// animator state directly.
        /// </summary>
        private int[] AnimeMotionsHash;
        /// <summary>
        /// MotiontransitionTime is the full play time of the current move, and
        /// MotiontransitionCount is the time left. While the count is above 0, SetPose is refused,
        /// the IK weights follow the move's curves and the waza gauge drains.
        /// </summary>
        private float MotiontransitionTime;
        private float MotiontransitionCount;


        [SerializeField]
        [Header("(任意)ワザクールダウンゲージ")]
        [Tooltip("ワザの使用時間をUIに表示できます。他のパラメータにも使えます")]
        private UIRadialGauge CoolDownWaza;




        /// <summary>
        /// SetPose sets this from the move's CanMove flag. FixedUpdate sets it back to true once
        /// MotiontransitionCount is at or below 0. It starts false, so the first FixedUpdate
        /// unlocks it because the count is 0.
        /// </summary>
        [HeaderAttribute("[確認用]操作受付有効")]
        [Tooltip("モーション再生中や、着せ替え中の2-3フレームの間などで、操作無効にする処理が要ります")]
        private bool CanControl;
        /// <summary>
        /// Awake overwrites this with the IKactiver on the animator's GameObject whenever an
        /// animator is found.
        /// </summary>
        [SerializeField]
        [Header("IK制御")]
        [Tooltip("TPSに必要なエイムの向きにモーションを補正する。animatorのある場所から自動取得する")]
        private IKactiver ikactiver;



        #region Control


        /// <summary>
        /// FixedUpdate rebuilds this on every step from the Horizontal and Vertical axes, or from
        /// simpleVPad when one is set. It is then zeroed while control is locked and replaced by
        /// xycache while boosting.
        /// </summary>
        [HeaderAttribute("[確認用]移動入力のベクトル")]
        [Tooltip("パッド操作にする場合は、キーボード入力を無効化し外部からこれを操作する")]
        private Vector2 xy;
        /// <summary>
        /// This is refreshed from xy on every step that is not boosting, so a burn keeps the input
        /// it had when it started.
        /// </summary>
        [Tooltip("移動入力のベクトルキャッシュ。ブースト中の移動入力のベクトルを持続させるのに使う")]
        private Vector2 xycache;
        /// <summary>
        /// SetMoveVector2 sets this flag. LerpFlont runs before SetMoveVector2 in FixedUpdate, so a
        /// flag set on one step acts on the next. LerpFlont clears it only when it actually turns
        /// the body.
        /// </summary>
        [SerializeField]
        private bool movefrontsequence;
        [SerializeField]
        [Header("[任意]移動用バーチャルパッドをセット")]
        [Tooltip("シーンにSimpleVPadをアタッチしたバーチャルパッドをセットします。これはサンプルシーン用の簡易アセットなので、実践では削除してキーボードやパッドからvector2を取得します")]
        private SimpleVPad simpleVPad;

        /// <summary>
        /// Awake copies this and the two jump times below into jumpseqTimer, so changing them after
        /// Awake has no effect.
        /// </summary>
        [SerializeField]
        [Header("キー入力からジャンプするまでのタメ時間(秒)")]
        [Tooltip("キー入力からジャンプするまでのタメ時間、ジャンプ＝即上昇でなく、タメのモーションがある場合必要")]
        private float jumpbegin = 0.2f;

        [SerializeField]
        [Header("ジャンプの上昇直後の接地判定無効時間(秒)")]
        [Tooltip("ジャンプの上昇直後の接地判定無効時間。短すぎるとジャンプできない")]
        private float jumpduring = 0.3f;

        [SerializeField]
        [Header("ジャンプ＞操作受付を再開するまでの時間(秒)")]
        [Tooltip("ジャンプ＞操作受付を再開するまでの時間。")]
        private float jumpfall = 0.3f;

        /// <summary>
        /// Index 0 is the wind-up before the impulse, index 1 is the powered ascent, and index 2 is
        /// the coasting time before phase 4. The array literal is only a default that Awake
        /// overwrites.
        /// </summary>
        private float[] jumpseqTimer = new float[3] { 0.2f, 0.3f, 0.3f };
        /// <summary>
        /// The jump phase: 0 is idle, 1 is wind-up, 2 is powered ascent, 3 is coasting, and 4 is
        /// waiting to touch the ground.
        /// </summary>
        private int jumpsequence;
        private float jumpseqcount;



        [SerializeField]
        [Header("エフェクトを出すためのEffectSpawner")]
        [Tooltip("effectSpawner.EffectManagerにエフェクトと発生場所を登録しておき、呼び出すことでエフェクトを発生させる")]
        private EffectSpawner effectSpawner;

        /// <summary>
        /// Boost and jump effects are stocked under separate IDs, so each can be removed without
        /// touching the other.
        /// </summary>
        private int ThrusterEffectStockID = 1;

        private int JumpEffectStockID = 2;

        [SerializeField]
        [Header("[任意]スラスターブーストのエフェクト名")]
        [Tooltip("スラスターブースト使用時(地上・空中兼用)のエフェクト名、effectSpawner.EffectManager内にある名前を指定する")]
        private string ThrusterName;

        [SerializeField]
        [Header("[任意]ジャンプのエフェクト名")]
        [Tooltip("ジャンプ上昇中に出るエフェクト名。effectSpawner.EffectManager内にある名前を指定する")]
        private string JumpName;



        [SerializeField]
        [Header("移動トレイルを出す場所")]
        [Tooltip("移動中に足以外の場所から移動エフェクトを出したい場合、設定する")]
        private Transform[] MoveTrailPoints;

        [SerializeField]
        [Header("[任意]移動トレイルのプレハブ")]
        [Tooltip("表示中常にトレイルやパーティクルを出すプレハブを用意してセットする。")]

        private GameObject MoveTrailPrefab;

        /// <summary>
        /// Start creates one instance per MoveTrailPoints entry, parented to that point and
        /// inactive. SetMoveVector2 switches them on and off together with the hover loop sound.
        /// </summary>
        private GameObject[] MoveTrails;

        [SerializeField]
        [Header("スライド、土煙を出す場所")]
        [Tooltip("足の裏に相当するボーンを指定する。ここからレイキャストを飛ばし、スライドエフェクトを移動方向に向けれ出し、土煙エフェクトを地面に出す")]

        private Transform[] FootPoints;

        [SerializeField]
        [Header("[任意]スライドエフェクトのプレハブ")]
        [Tooltip("ホバー移動中ブーストするとスライドダッシュになり、FootPointsからSlidePrefabが進行方向に生成されます。一定時間後に削除されます")]

        private GameObject SlidePrefab;

        [SerializeField]
        [Header("[任意]土煙エフェクトのプレハブ")]
        [Tooltip("ホバー移動中、インターバルでFootPointsから生成されます")]

        private GameObject FootdebriPrefab;

        [SerializeField]
        [Header("[任意]スラスター音のプレハブ")]
        [Tooltip("ブーストした直後に鳴らすSEを設定します。空ゲームオブジェクトにAudioSauceとDestroyDelayをアタッチしてAudioClipを設定して、SE用のプレハブとして用意してください")]

        private GameObject SEThrustPrefab;

        [SerializeField]
        [Header("地上ホバー移動音のプレハブ")]
        [Tooltip("ホバー移動中、常に鳴り続けるSEを設定します。空ゲームオブジェクトにAudioSauceとアタッチし、AudioClipを設定し Loopをオンにして、SE用のプレハブとして用意してください")]

        private GameObject SEFootPrefab;

        [SerializeField]
        [Header("飛行音のプレハブ")]
        [Tooltip("ジャンプ中、常に鳴り続けるSEを設定します")]

        private GameObject SEFlyPrefab;

        [SerializeField]
        [Header("[任意]着地時のプレハブ")]
        [Tooltip("着地した直後に足元に発生させるエフェクト(とSE)を設定します")]

        private GameObject[] LandingPrefab;

        [SerializeField]
        [Header("[任意]歩行のプレハブ")]
        [Tooltip("歩行エフェクト(とSE)は擬似で、歩行中一定間隔で出ます。正確に出したい場合はこれは使用せず、EffectManagerにSEプレハブを登録し、歩行アニメーションにイベントキーを追加して出るようにしてください。")]

        private GameObject[] WalkingPrefab;

        [SerializeField]
        [Header("歩行音を出す間隔")]
        [Tooltip("歩行音を出す間隔")]

        private float WalkSEDuring = 0.7f;

        /// <summary>
        /// WalkSECounter counts down while the character walks with input. On expiry it spawns
        /// every WalkingPrefab and reloads from WalkSETimer. With no input it resets to 30%, so
        /// with 0.7 s the first step sound comes after 0.21 s.
        /// </summary>
        private float WalkSETimer;

        private float WalkSECounter;

        /// <summary>
        /// Start creates these looping sound objects once as children of this transform. Their
        /// AudioSources are started and stopped, never destroyed.
        /// </summary>
        private GameObject SEFoot;
        private GameObject SEFly;

        private AudioSource asSEFoot;
        private AudioSource asSEFly;



        /// <summary>
        /// padThreshold compares stick magnitude with padMagnitudeThreshold. SpeedThreshold
        /// compares stick magnitude or actual velocity with SpeedMagnitudeThreshold. Either one
        /// lets foot dust accumulate.
        /// </summary>
        [SerializeField]
        [Header("速度エフェクトを出すスピードのしきい値")]
        [Tooltip("")]

        private float padMagnitudeThreshold;

        [SerializeField]
        [Header("速度エフェクトを出すスピードのしきい値")]
        [Tooltip("")]

        private float SpeedMagnitudeThreshold;

        private bool padThreshold;
        private bool SpeedThreshold;

        /// <summary>
        /// This is the spawn interval for foot dust. footdebriCounter must exceed it, so 0.1 s at a
        /// 0.02 s step spawns about every fifth or sixth step.
        /// </summary>
        [SerializeField]
        [Header("土煙の頻度(秒)")]
        [Tooltip("ホバー移動時に足から出る土煙エフェクトの頻度")]
        private float footdebriTimer = 0.1f;



        private float footdebriCounter;
        /// <summary>
        /// ThrustCounter is the burn time left. ThrustCooldownCounter is the time left before the
        /// next boost, and it already includes the burn.
        /// </summary>
        private float ThrustCounter;
        private float ThrustCooldownCounter;
        private float FlyCounter;
        private float FlyCooldowncounter;
        private List<GameObject> ThrusterEffects;
        /// <summary>
        /// This holds the ground slide effects and the thrust sound created when a burn starts on
        /// the ground, and they are destroyed together when the burn ends. A non-empty list also
        /// marks a burn that began on the ground.
        /// </summary>
        private List<GameObject> SlideEffects;
        /// <summary>
        /// This is a unit direction in the body's local frame, x to the right and z forward.
        /// SetMoveVector2 maps it to world space through transform.right and transform.forward.
        /// </summary>
        private Vector3 NowDirection;
        private Vector3 preDirection;
        private float Padmag;
        private float NowSpeed;
        private float PreSpeed;

        /// <summary>
        /// This holds 1 / DefaultSpeed, or 1 when DefaultSpeed is not positive, so the hover
        /// animator scaling never divides by zero.
        /// </summary>
        private float divisionDefaultSpeed;

        [SerializeField]
        [Header("[任意]ドローン制御用")]
        [Tooltip("ドローン制御用.実行=keypad8")]
        private DroneManager droneManager;
        /// <summary>
        /// Keypad1 to Keypad7 play moves 0 to 6, and Keypad8 runs droneManager.ExeDrones.
        /// </summary>
        private KeyCode[] actionkey = new KeyCode[] { KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8 };
        // Key presses last one frame, which may run no physics step or several, so they are kept
        // here once a frame, by the first FixedUpdate or else by Update, until a FixedUpdate reads
        // them.
        private List<KeyCode> pressedKeys = new List<KeyCode>();
        /// <summary>
        /// This is the Time.frameCount whose key-downs were last collected. It stops Update and
        /// FixedUpdate from adding the same frame's presses twice.
        /// </summary>
        private int keyFrame = -1;
        /// <summary>
        /// Q toggles walk and hover, Space jumps, and LeftControl boosts.
        /// </summary>
        private static readonly KeyCode[] controlKeys = new KeyCode[] { KeyCode.Q, KeyCode.Space, KeyCode.LeftControl };

        #endregion

        [SerializeField]
        [Tooltip("ポーズかどうか(外部から操作か同期させて操作します)")]
        public bool Pause = false;

        /// <summary>
        /// Awake must finish before Start, because Start reads ikactiver, which Awake finds, to
        /// resolve the aim IDs.
        /// </summary>
        private void Awake()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            animator.keepAnimatorStateOnDisable = true;
            // This is a full path hash ("layer.state"), so CrossFadeInFixedTime can find the state
            // without a layer index.
            DefaultStateHash = Animator.StringToHash(BaseLayerName + "." + DefaultStateName);
            jumpseqTimer[0] = jumpbegin;
            jumpseqTimer[1] = jumpduring;
            jumpseqTimer[2] = jumpfall;

            if (animator != null)
            {
                ikactiver = animator.gameObject.GetComponent<IKactiver>();
            }
            preIsGrounded = true;
        }

        private void Start()
        {
            if (cameraControll == null)
            {
                cameraControll = GetComponent<CameraControll>();
            }
            rb = GetComponent<Rigidbody>();
            rb.interpolation = RigidbodyInterpolation.Extrapolate;
            rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            rb.drag = drag;
            // The database is used only when the Inspector array is empty. Otherwise the Inspector
            // entries win.
            if (wazaArtsData.Length == 0 && database_BMGWaza != null)
            {
                wazaArtsData = database_BMGWaza.wazaArtsData;
            }
            AnimeMotionsHash = new int[wazaArtsData.Length];
            for (int i = 0; i < wazaArtsData.Length; i++)
            {
                AnimeMotionsHash[i] = Animator.StringToHash(BaseLayerName + "." + wazaArtsData[i].AnimeMotionName);
            }
            SlideEffects = new List<GameObject>();
            ThrusterEffects = new List<GameObject>();

            // Trails are created only when both a prefab and at least one point exist. MoveTrails
            // stays null otherwise, which SetMoveVector2 checks.
            if (MoveTrailPrefab != null && MoveTrailPoints.Length != 0)
            {
                MoveTrails = new GameObject[MoveTrailPoints.Length];
                for (int i = 0; i < MoveTrailPoints.Length; i++)
                {
                    MoveTrails[i] = Instantiate(MoveTrailPrefab, MoveTrailPoints[i]);
                    // The instance is parented to the point and then placed exactly at it, so it
                    // follows the point from there on.
                    MoveTrails[i].transform.position = MoveTrailPoints[i].position;
                    MoveTrails[i].SetActive(false);
                }





            }
            SEFoot = Instantiate(SEFootPrefab);
            SEFoot.transform.parent = transform;
            asSEFoot = SEFoot.GetComponent<AudioSource>();
            SEFly = Instantiate(SEFlyPrefab);
            SEFly.transform.parent = transform;
            asSEFly = SEFly.GetComponent<AudioSource>();
            // Both loops start silent. SetMoveVector2 and SetJump start and stop them.
            asSEFoot.Stop();
            asSEFly.Stop();

            WalkLayerIndex = animator.GetLayerIndex(WalkLayerName);
            SlideLayerIndex = animator.GetLayerIndex(SlideLayerName);
            // IsWalk starts true, but the layer weights only follow it once WalkSlide next runs.
            IsWalk = true;
            WalkSETimer = WalkSEDuring;
            // The first step sound waits 30% of the interval, for example 0.21 s with 0.7 s.
            WalkSECounter = WalkSETimer * 0.3f;

            if (DefaultSpeed > 0)
            {
                divisionDefaultSpeed = 1f / DefaultSpeed;
            }
            else
            {
                divisionDefaultSpeed = 1f;
            }

            RArmLayerIndex = animator.GetLayerIndex(RArmName);
            LArmLayerIndex = animator.GetLayerIndex(LArmName);

            RArmBeginHash = Animator.StringToHash(BaseLayerName + "." + RArmBeginName);
            RArmEndHash = Animator.StringToHash(BaseLayerName + "." + RArmEndName);
            LArmBeginHash = Animator.StringToHash(BaseLayerName + "." + LArmBeginName);
            LArmEndHash = Animator.StringToHash(BaseLayerName + "." + LArmEndName);

            // Each aim point name is resolved once to an ID through ikactiver. SetPose,
            // AddForceMotion and IKcontrol later index subAimConstraints and the aim weights with
            // these IDs.
            for (int i = 0; i < wazaArtsData.Length; i++)
            {
                wazaArtsData[i].AimIDs = new int[wazaArtsData[i].AimPointNames.Length];
                for (int j = 0; j < wazaArtsData[i].AimPointNames.Length; j++)
                {
                    wazaArtsData[i].AimIDs[j] = ikactiver.GetAimID(wazaArtsData[i].AimPointNames[j]);
                }
            }

            // The thruster gauge starts full, with both its maximum and its value set to the
            // cooldown length.
            if (CoolDownThruster != null)
            {
                CoolDownThruster.SetMaxValue(ThrustCooldownTimer);
                CoolDownThruster.SetGaugeValue(ThrustCooldownTimer);
            }
        }
        /// <summary>
        /// Key-downs are true only in the rendered frame in which they happen, and that frame may
        /// run no physics step, so they are buffered here for the next FixedUpdate.
        /// </summary>
        private void Update()
        {
            if (Pause)
            {
                return;
            }
            KeepKeys();
        }
        /// <summary>
        /// The frameCount guard makes collection idempotent within a frame. Presses from several
        /// frames with no physics step in between all stay in the list until FixedUpdate clears it.
        /// </summary>
        private void KeepKeys()
        {
            if (keyFrame == Time.frameCount)
            {
                return;
            }
            keyFrame = Time.frameCount;
            foreach (KeyCode key in controlKeys)
            {
                if (Input.GetKeyDown(key)) { pressedKeys.Add(key); }
            }
            foreach (KeyCode key in actionkey)
            {
                if (Input.GetKeyDown(key)) { pressedKeys.Add(key); }
            }
        }
        /// <summary>
        /// The order here matters. The control unlock and drag run first, and input is read before
        /// the camera and ground state are refreshed. LerpFlont runs before SetMoveVector2, and
        /// SetJump runs before SetSlideBoost so the boost sees the current jumpsequence. Move
        /// pushes and IK run last, after the timers have moved.
        /// </summary>
        private void FixedUpdate()
        {
            if (Pause)
            {
                return;
            }

            // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so every countdown here
            // advances by one physics step.
            if (MotiontransitionCount > 0)
            {
                MotiontransitionCount -= Time.deltaTime;
                if (CoolDownWaza != null)
                {
                    if (MotiontransitionCount > 0)
                    {
                        CoolDownWaza.SetGaugeValue(MotiontransitionCount);
                    }
                    else
                    {
                        CoolDownWaza.ResetGaugeEmpty();
                    }
                }
            }
            // Control returns only when the move timer is out. A move with CanMove false therefore
            // locks input for exactly its MotionPlayTime.
            if (MotiontransitionCount <= 0 && !CanControl)
            {
                CanControl = true;
            }

            if (CanControl)
            {
                rb.drag = this.drag;
            }
            else
            {
                rb.drag = this.drag * 0.4f;
            }
            // This collects the current frame's presses when FixedUpdate runs before Update in
            // that frame. The frameCount guard stops Update from collecting them again.
            KeepKeys();
            if (pressedKeys.Contains(KeyCode.Q))
            {
                ToggleWalkSlide();
            }


            float x = Input.GetAxis("Horizontal");
            float y = Input.GetAxis("Vertical");
            xy = new Vector2(x, y);
            // When a virtual pad is set it replaces the keyboard axes entirely.
            if (simpleVPad != null)
            {
                xy = simpleVPad.GetPadxy();
            }
            bool jumpbt = pressedKeys.Contains(KeyCode.Space);
            bool thrustbt = pressedKeys.Contains(KeyCode.LeftControl);

            // Each pressed number key calls SetPose in turn. Once one of them starts a move or an
            // arm transition, SetPose's guards refuse the rest in the same step.
            for (int i = 0; i < 7; i++)
            {
                if (pressedKeys.Contains(actionkey[i]))
                {
                    SetPose(i);

                }
            }
            if (pressedKeys.Contains(actionkey[7]) && droneManager != null)
            {
                droneManager.ExeDrones();
            }
            // The buffer is cleared after every read, so each press acts on exactly one physics
            // step.
            pressedKeys.Clear();


            // The input is zeroed after the keys are handled, so moves and jumps still fire while
            // movement is locked.
            if (!CanControl)
            {
                xy = Vector2.zero;
            }

            // During a burn the stored input is reused, so steering is fixed until the burn ends.
            if (IsBoost)
            {
                xy = xycache;
            }
            else
            {
                xycache = xy;
            }

            cameraTransform = cameraControll.GetNowCamTransform();

            GetGrounded();


            if (movefrontsequence)
            {
                LerpFlont();
            }



            SetMoveVector2(xy);

            SetFootdebri();
            SetJump(jumpbt);
            SetSlideBoost(thrustbt);
            ArmTransion();
            AddForceMotion(PushAim);
            IKcontrol();
        }
        /// <summary>
        /// Resetting both speeds makes PreSpeed read 0, so the hover sound and trails can start on
        /// the next moving step.
        /// </summary>
        public void ToggleWalkSlide()
        {
            IsWalk = !IsWalk;
            NowSpeed = 0;
            PreSpeed = 0;
            WalkSlide();
        }
        private void WalkSlide()
        {
            if (IsWalk)
            {
                animator.SetLayerWeight(WalkLayerIndex, 1);
                animator.SetLayerWeight(SlideLayerIndex, 0);
            }
            else
            {
                animator.SetLayerWeight(WalkLayerIndex, 0);
                animator.SetLayerWeight(SlideLayerIndex, 1);
            }

        }
        /// <summary>
        /// Both locomotion layers are zeroed only while control is locked, an arm transition runs
        /// or there is no input. Otherwise the walk or slide weights stay, and WalkSlide restores
        /// them after the transition or move ends.
        /// </summary>
        private void WalkSlideOff()
        {
            if (!CanControl || RArmTransion || LArmTransion || xy == Vector2.zero)
            {
                animator.SetLayerWeight(WalkLayerIndex, 0);
                animator.SetLayerWeight(SlideLayerIndex, 0);
            }
        }

        /// <summary>
        /// Both timers count down here each step. The Begin and End guards allow only one
        /// transition at a time, so at most one of the two blocks completes in a given run.
        /// </summary>
        private void ArmTransion()
        {
            if (RArmCount > 0)
            {
                RArmCount -= Time.deltaTime;
            }
            if (RArmTransion && RArmCount <= 0)
            {
                RArmTransion = false;
                if (RArmActive)
                {
                    //武器を仕舞うモーション
                    RArmActive = false;
                }
                else
                {
                    //武器を持つモーション
                    animator.SetLayerWeight(RArmLayerIndex, 1);
                    RArmActive = true;
                }
                // After a draw or holster the base layer fades back to the default state over 0.2
                // s, and WalkSlide restores the locomotion layer weights.
                animator.CrossFadeInFixedTime(DefaultStateHash, 0.2f);
                WalkSlide();

            }
            if (LArmCount > 0)
            {
                LArmCount -= Time.deltaTime;
            }
            if (LArmTransion && LArmCount <= 0)
            {
                LArmTransion = false;
                if (LArmActive)
                {
                    //武器を仕舞うモーション
                    LArmActive = false;
                }
                else
                {
                    //武器を持つモーション
                    animator.SetLayerWeight(LArmLayerIndex, 1);
                    LArmActive = true;
                }
                animator.CrossFadeInFixedTime(DefaultStateHash, 0.2f);
                WalkSlide();
            }
        }

        /// <summary>
        /// A draw starts only when no transition is running and the right weapon is away. A second
        /// call during the draw returns here.
        /// </summary>
        private void RArmBegin()
        {
            if (RArmTransion || LArmTransion || RArmActive)
            {
                return;
            }
            RArmTransion = true;
            RArmCount = RarmBeginTime;
            animator.CrossFadeInFixedTime(RArmBeginHash, 0.05f);
            WalkSlideOff();
        }

        private void RArmEnd()
        {
            if (RArmTransion || LArmTransion || !RArmActive)
            {
                return;
            }
            RArmTransion = true;
            RArmCount = RarmEndTime;
            animator.CrossFadeInFixedTime(RArmEndHash, 0.05f);
            // The weapon layer is turned off when the holster starts. RArmActive stays true until
            // RArmCount runs out.
            animator.SetLayerWeight(RArmLayerIndex, 0);
            WalkSlideOff();
        }

        /// <summary>
        /// This mirrors RArmBegin for the left hand and shares the same rule of one transition at a
        /// time.
        /// </summary>
        private void LArmBegin()
        {
            if (RArmTransion || LArmTransion || LArmActive)
            {
                return;
            }
            LArmTransion = true;
            LArmCount = LarmBeginTime;
            animator.CrossFadeInFixedTime(LArmBeginHash, 0.05f);
            WalkSlideOff();
        }

        /// <summary>
        /// This mirrors RArmEnd: the left weapon layer goes to 0 at once, and LArmActive clears
        /// when LArmCount runs out.
        /// </summary>
        private void LArmEnd()
        {
            if (RArmTransion || LArmTransion || !LArmActive)
            {
                return;
            }
            LArmTransion = true;
            LArmCount = LarmEndTime;
            animator.CrossFadeInFixedTime(LArmEndHash, 0.05f);
            animator.SetLayerWeight(LArmLayerIndex, 0);
            WalkSlideOff();
        }

        /// <summary>
        /// wazaArtsDataに格納されているポーズ情報を再生する
        /// </summary>
        /// <param name="ID"></param>
        public void SetPose(int ID)
        {
            if (Pause)
            {
                return;
            }
            // A move cannot start while another is playing, while movement is locked or during any
            // arm transition.
            if (!CanControl || MotiontransitionCount > 0 || RArmTransion || LArmTransion)
            {
                return;
            }




            // Out-of-range IDs are pinned to the ends, so with 5 entries an ID of 9 plays entry 4
            // and -2 plays entry 0.
            ID = Mathf.Clamp(ID, 0, wazaArtsData.Length - 1);

            if (RArmCount > 0 && wazaArtsData[ID].handAttitude == Database_BMGWaza.HandAttitude.RhandWeapon
            || LArmCount > 0 && wazaArtsData[ID].handAttitude == Database_BMGWaza.HandAttitude.LhandWeapon
            )
            {
                return;
            }

            // The lock is set before the branch decides anything. If only an arm transition
            // starts, MotiontransitionCount stays 0 and the next FixedUpdate unlocks control
            // again.
            CanControl = wazaArtsData[ID].CanMove;
            bool ret = false;
            // A weapon-hand move whose weapon is away only starts the draw on this call. The move
            // itself plays on a later call, once ArmTransion has set the arm active.
            switch (wazaArtsData[ID].handAttitude)
            {
                case Database_BMGWaza.HandAttitude.none:
                    ret = true;
                    // For a move with no weapon that cannot be used while armed, any drawn weapon
                    // is holstered first, and the move does not play on this call.
                    if (wazaArtsData[ID].CantDual == true)
                    {
                        if (RArmActive == true)
                        {
                            RArmEnd();
                            ret = false;
                        }
                        if (LArmActive == true)
                        {
                            LArmEnd();
                            ret = false;
                        }
                    }
                    if (ret)
                    {
                        StartPose(ID);
                    }
                    break;
                case Database_BMGWaza.HandAttitude.RhandWeapon:
                    ret = true;
                    if (wazaArtsData[ID].CantDual == true)
                    {
                        if (LArmActive == true)
                        {
                            LArmEnd();
                            ret = false;
                        }
                    }

                    if (!RArmActive)
                    {
                        RArmBegin();
                        ret = false;
                    }
                    if (ret)
                    {
                        StartPose(ID);
                    }

                    break;
                case Database_BMGWaza.HandAttitude.LhandWeapon:
                    ret = true;
                    if (wazaArtsData[ID].CantDual == true)
                    {
                        if (RArmActive == true)
                        {
                            RArmEnd();
                            ret = false;
                        }
                    }
                    if (!LArmActive)
                    {
                        LArmBegin();
                        ret = false;
                    }
                    if (ret)
                    {
                        StartPose(ID);
                    }


                    break;

                // A sheath-type move plays only while that hand's weapon is away. Otherwise the
                // call starts the holster.
                case Database_BMGWaza.HandAttitude.Rhandsheath:
                    if (!RArmActive)
                    {
                        StartPose(ID);
                    }
                    else
                    {
                        RArmEnd();
                    }
                    break;
                case Database_BMGWaza.HandAttitude.Lhandfold:
                    if (!LArmActive)
                    {
                        StartPose(ID);
                    }
                    else
                    {
                        LArmEnd();
                    }
                    break;

            }




            // This runs after whichever branch was taken. AddForceMotion switches these aim
            // constraints off again when the move timer runs out.
            if (wazaArtsData[ID].enableLookAt)
            {
                for (int i = 0; i < wazaArtsData[ID].AimIDs.Length; i++)
                {
                    ikactiver.subAimConstraints[wazaArtsData[ID].AimIDs[i]].enableAim = true;
                }
            }


            return;
        }
        /// <summary>
        /// The first entry whose AnimeMotionName matches is played through SetPose, so all of
        /// SetPose's guards apply. An unknown name does nothing.
        /// </summary>
        public void SetPoseName(string Name)
        {
            if(Pause)
            {
                return;
            }
            for (int i = 0; i < wazaArtsData.Length; i++)
            {
                if (wazaArtsData[i].AnimeMotionName == Name)
                {
                    SetPose(i);
                    return;
                }
            }
        }

        /// <summary>
        /// The move's animation starts here, its play time loads into the countdown, and the first
        /// pusher is set up.
        /// </summary>
        private void StartPose(int ID)
        {
            WalkSlideOff();   //歩行回転力があるモーションでは、移動を完全にオフにする。
            animator.CrossFadeInFixedTime(AnimeMotionsHash[ID], 0.05f);
            MotiontransitionTime = wazaArtsData[ID].MotionPlayTime;
            MotiontransitionCount = MotiontransitionTime;
            if (CoolDownWaza != null)
            {
                CoolDownWaza.SetMaxValue(MotiontransitionTime);
                CoolDownWaza.SetGaugeValue(0);
            }
            pushCount = 0;
            DurationCount = 0;
            NowPushID = 0;
            if (wazaArtsData[ID].pushers.Length != 0)
            {
                // The first pusher's timers load here, and the current velocity is scaled by its
                // multiple before any push. With velocity (4,0,2), a multiple of 0.5 gives
                // (2,0,1), and 0 stops the body.
                pushCount = wazaArtsData[ID].pushers[0].PushTime;
                DurationCount = wazaArtsData[ID].pushers[0].Duration;
                PushSequence = 0;
                Vector3 vector = rb.velocity;
                vector = vector * wazaArtsData[ID].pushers[0].multiple;
                PushAim = wazaArtsData[ID].AimOwn;
                rb.velocity = vector;
            }
            else
            {
                // A move without pushers keeps PushSequence at -1, so AddForceMotion only waits
                // for the timer to end the move.
                PushSequence = -1;
            }
            // useGravity is saved before any pusher changes it and is restored when the move ends.
            preGravity = rb.useGravity;
            NowMotionNum = ID;
        }

        /// <summary>
        /// This runs on every physics step. It advances the pusher sequence while the move timer
        /// runs and does the cleanup on the first step after the timer reaches 0.
        /// </summary>
        public void AddForceMotion(bool aim)
        {
            if (Pause)
            {
                return;
            }
            if (NowMotionNum == -1)
            {
                return;
            }
            // On expiry the animator returns to the default state over 0.5 s, the aim constraints
            // turn off, the IK weight returns to 1, gravity and the locomotion layers are
            // restored, and NowMotionNum returns to -1, which frees jump and boost.
            if (MotiontransitionCount <= 0)
            {
                animator.CrossFadeInFixedTime(DefaultStateHash, 0.5f);
                if (wazaArtsData[NowMotionNum].enableLookAt)
                {
                    for (int i = 0; i < wazaArtsData[NowMotionNum].AimPointNames.Length; i++)
                    {
                        ikactiver.subAimConstraints[wazaArtsData[NowMotionNum].AimIDs[i]].enableAim = false;
                        ikactiver.SetAimWeight(wazaArtsData[NowMotionNum].AimIDs[i], 0);
                    }
                }
                ikactiver.TargetIKweight = 1;
                NowMotionNum = -1;
                PushSequence = -1;
                rb.useGravity = preGravity;
                WalkSlide();


                if (CoolDownWaza != null)
                {
                    CoolDownWaza.ResetGauge();
                }


                return;
            }
            switch (PushSequence)
            {
                case 0:
                    // Each pusher sets gravity for its own span, so a push can float the body, and
                    // the end of the move restores preGravity.
                    rb.useGravity = wazaArtsData[NowMotionNum].pushers[NowPushID].UseGravity;
                    if (pushCount >= 0)
                    {
                        // PushVector is local to the body, so (0,0,10) pushes along the
                        // character's current forward direction.
                        Vector3 vector = transform.TransformDirection(wazaArtsData[NowMotionNum].pushers[NowPushID].PushVector);
                        if (PushAim && ikactiver != null)
                        {
                            // With AimOwn and an IK component, the push is rotated to face the IK
                            // target point, so PushVector's z axis points from the body toward the
                            // target.
                            vector = Quaternion.LookRotation((ikactiver.GetTargetAdjustPoint() - transform.position).normalized) * wazaArtsData[NowMotionNum].pushers[NowPushID].PushVector;
                        }
                        switch (wazaArtsData[NowMotionNum].pushers[NowPushID].Pushtype)
                        {
                            // Acceleration and Force push on every step until pushCount drops
                            // below 0. With 0.1 s at a 0.02 s step, that is five or six pushes.
                            // Impulse and VelocityChange push once and move straight on to the
                            // wait.
                            case Database_BMGWaza.Addforcetype.Acceleration:
                                rb.AddForce(vector, ForceMode.Acceleration);
                                pushCount -= Time.deltaTime;
                                if (pushCount < 0)
                                {
                                    PushSequence++;
                                    DurationCount = wazaArtsData[NowMotionNum].pushers[NowPushID].Duration;
                                }
                                break;
                            case Database_BMGWaza.Addforcetype.Force:
                                rb.AddForce(vector, ForceMode.Force);
                                pushCount -= Time.deltaTime;
                                if (pushCount < 0)
                                {
                                    PushSequence++;
                                    DurationCount = wazaArtsData[NowMotionNum].pushers[NowPushID].Duration;
                                }
                                break;
                            case Database_BMGWaza.Addforcetype.Impulse:
                                rb.AddForce(vector, ForceMode.Impulse);
                                PushSequence++;
                                DurationCount = wazaArtsData[NowMotionNum].pushers[NowPushID].Duration;
                                break;
                            case Database_BMGWaza.Addforcetype.VelocityChange:
                                rb.AddForce(vector, ForceMode.VelocityChange);
                                PushSequence++;
                                DurationCount = wazaArtsData[NowMotionNum].pushers[NowPushID].Duration;
                                break;
                        }
                    }
                    break;
                // When the wait ends, the next pusher is loaded and the velocity is scaled by its
                // multiple, as for the first pusher. After the last pusher, PushSequence becomes
                // -1 and the move plays on without pushes until its timer ends.
                case 1:
                    if (DurationCount > 0)
                    {
                        DurationCount -= Time.deltaTime;
                    }
                    if (DurationCount <= 0)
                    {
                        NowPushID++;
                        pushCount = 0;
                        if (NowPushID < wazaArtsData[NowMotionNum].pushers.Length)
                        {



                            pushCount = wazaArtsData[NowMotionNum].pushers[NowPushID].PushTime;
                            DurationCount = wazaArtsData[NowMotionNum].pushers[NowPushID].Duration;
                            PushSequence = 0;
                            // The velocity is scaled by the next pusher's multiple before its push,
                            // as StartPose does for the first pusher.
                            Vector3 vector = rb.velocity;
                            vector = vector * wazaArtsData[NowMotionNum].pushers[NowPushID].multiple;
                            PushAim = wazaArtsData[NowMotionNum].AimOwn;
                            rb.velocity = vector;
                        }
                        else
                        {
                            PushSequence = -1;
                        }


                    }

                    break;
            }

        }

        /// <summary>
        /// This returns -1 when no move is playing.
        /// </summary>
        public int GetNowMotionNum()
        {
            return NowMotionNum;
        }


        /// <summary>
        /// 移動処理
        /// </summary>
        /// <param name="Inputxy"></param>
        public void SetMoveVector2(Vector2 Inputxy)
        {
            if (Pause)
            {
                return;
            }

            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);//レイヤー引数0番目は"Base Layer"

            // The flag is only ever set here and never cleared here. With MovebyCam, forward or
            // backward input above 0.01 schedules a turn, and a locked camera schedules one
            // whatever MovebyCam is.
            if (AlwaysForward && MovebyCam)
            {
                movefrontsequence = true;
            }
            else if (MovebyCam && Mathf.Abs(xy.y) > 0.01f || cameraControll.IsLocked())
            {
                movefrontsequence = true;
            }

            // The direction is recomputed when not in jump phases 1–2 and not boosting, or
            // whenever control is locked. Otherwise the last direction is kept, so the jump
            // wind-up and ascent hold their heading.
            if (((jumpsequence == 0) || jumpsequence > 2) && !IsBoost || !CanControl)
            {
                float angle = DirectionAdjustCam(Inputxy);
                NowDirection = Quaternion.Euler(0, angle, 0) * Vector3.forward;
                preDirection = NowDirection;
            }

            // Stick magnitude is capped at 1, so a diagonal (1,1) of length 1.41 gives full speed,
            // not 141%.
            NowSpeed = Mathf.Clamp(Inputxy.magnitude, 0, 1);
            Padmag = NowSpeed;

            Vector3 _MoveVector;
            _MoveVector = transform.right * NowDirection.x + transform.forward * NowDirection.z;
            //move

            if (IsWalk)
            {
                // Walking at half stick with WalkSpeed 8 gives a force of 4.
                _MoveVector *= WalkSpeed * NowSpeed;
            }
            else
            {
                _MoveVector *= DefaultSpeed * NowSpeed;

            }
            // In the air without a boost the force is halved, so a full-stick hover force of 15
            // becomes 7.5.
            if (!IsGrounded && !IsBoost)
            {
                _MoveVector *= 0.5f;
            }
            if (IsBoost)
            {
                _MoveVector *= BoostAddSpeed;
            }
            RaycastHit hit;
            // The linecast looks one unit ahead of the pivot along the move direction. When it
            // hits a ramp, projecting the move onto that surface yields the uphill y component.
            Physics.Linecast(transform.position, transform.position + _MoveVector.normalized, out hit);
            slopeAngle = Vector3.Angle(Vector3.up, hit.normal);
            Vector3 projectedVector = Vector3.ProjectOnPlane(_MoveVector, hit.normal);

            // For example, 15 straight up a 30° ramp projects to a y of about 6.5, which times 2.5
            // gives a lift of about 16. Ramps steeper than slopeLimit, or any boost, give no lift.
            float slopeValue = (slopeAngle <= slopeLimit && !IsBoost) ? projectedVector.y * slopeclimbvalue : 0;

            MoveSlope.x = _MoveVector.x;
            MoveSlope.z = _MoveVector.z;
            // Without a boost, y is rewritten every step. During a boost it only rises, so the
            // burn keeps the largest lift it has met.
            if (!IsBoost)
            {
                MoveSlope.y = slopeValue;
            }
            else
            {
                if (MoveSlope.y < slopeValue)
                {
                    MoveSlope.y = slopeValue;//ブーストで上り坂のほうに向かっていける
                }
            }

            // ForceMode.Force divides by mass, so the same settings move heavier bodies more
            // slowly.
            rb.AddForce(MoveSlope, ForceMode.Force);


            // The boost and walk animator parameters use the raw direction, and walking sends 0
            // when there is almost no input. Hover scales the direction by the actual speed: at 5
            // m/s with DefaultSpeed 15, 5/15 × 2.1 = 0.7.
            if (IsBoost)
            {
                animator.SetFloat(vectorxName, Mathf.Clamp(NowDirection.x, -1, 1));
                animator.SetFloat(vectoryName, Mathf.Clamp(NowDirection.z, -1, 1));
            }
            else if (IsWalk)
            {
                if (xy.sqrMagnitude < 0.01f)
                {
                    animator.SetFloat(vectorxName, 0);
                    animator.SetFloat(vectoryName, 0);
                }
                else
                {
                    animator.SetFloat(vectorxName, Mathf.Clamp(NowDirection.x, -1, 1));
                    animator.SetFloat(vectoryName, Mathf.Clamp(NowDirection.z, -1, 1));
                }

            }
            else
            {

                float magSpeed = rb.velocity.magnitude;

                animator.SetFloat(vectorxName, Mathf.Clamp(NowDirection.x * magSpeed * divisionDefaultSpeed * 2.1f, -1, 1));
                animator.SetFloat(vectoryName, Mathf.Clamp(NowDirection.z * magSpeed * divisionDefaultSpeed * 2.1f, -1, 1));

            }
            // The hover loop starts when the character starts moving from near stillness while not
            // walking. It stops while walking, or when both the current and previous speeds are
            // below 0.1.
            bool SEStart = (!IsWalk && NowSpeed > 0 && PreSpeed < 0.1f);
            bool SEStop = (IsWalk || (NowSpeed < 0.1f && PreSpeed < 0.1f));

            if (SEStart)
            {
                asSEFoot.Play();
            }
            if (SEStop)
            {
                asSEFoot.Stop();
            }
            // While walking on the ground with input, the step counter counts down. Each expiry
            // spawns every WalkingPrefab at the body and reloads the full interval.
            if (IsWalk && IsGrounded)
            {
                if (Inputxy.sqrMagnitude > 0.01f)
                {
                    WalkSECounter -= Time.deltaTime;
                    if (WalkSECounter < 0)
                    {
                        WalkSECounter = WalkSETimer;
                        if (WalkingPrefab != null)
                        {
                            for (int i = 0; i < WalkingPrefab.Length; i++)
                            {
                                Instantiate(WalkingPrefab[i], transform.position, transform.rotation);
                            }
                        }

                    }

                }
                else
                {
                    WalkSECounter = WalkSETimer * 0.3f;
                }
            }
            // The trails switch on and off together with the hover loop sound.
            if (MoveTrails != null && MoveTrails.Length != 0)
            {
                if (SEStart)
                {
                    for (int i = 0; i < MoveTrailPoints.Length; i++)
                    {
                        MoveTrails[i].SetActive(true);
                    }
                }
                if (SEStop)
                {
                    for (int i = 0; i < MoveTrailPoints.Length; i++)
                    {
                        MoveTrails[i].SetActive(false);
                    }
                }
            }
            PreSpeed = NowSpeed;
        }

        /// <summary>
        /// This returns the input's yaw in degrees, with 0 as forward: (1,0) gives 90 and (0,-1)
        /// gives 180. Zero input gives 0. Without MovebyCam it adds the camera yaw minus the body
        /// yaw, so with the camera at 90 and the body at 0, pushing forward gives 90, which is the
        /// camera's forward direction expressed in the body frame.
        /// </summary>
        private float DirectionAdjustCam(Vector2 Avector)
        {
            Vector3 vector;
            vector.x = Avector.x;
            vector.y = 0;
            vector.z = Avector.y;

            vector = vector.normalized;

            Vector3 _DirectionIn = vector.normalized;

            float angle = 0;
            if (MovebyCam)
            {
                angle = Mathf.Atan2(_DirectionIn.x, _DirectionIn.z) * Mathf.Rad2Deg;
            }
            else
            {
                angle = Mathf.Atan2(_DirectionIn.x, _DirectionIn.z) * Mathf.Rad2Deg + cameraTransform.rotation.eulerAngles.y - transform.rotation.eulerAngles.y;
            }

            return angle;
        }

        /// <summary>
        /// The turn is skipped while the pivot's local quaternion y is under 0.05, which is roughly
        /// 5.7° of yaw. The flag then stays set and the check repeats on the next step.
        /// </summary>
        private void LerpFlont()
        {
            if (Mathf.Abs(cameraControll.GetCameraPivot().localRotation.y) < 0.05f)
            {
                return;
            }

            // Dropping the y component of the camera forward keeps the body upright while it
            // turns.
            Quaternion targetRot = Quaternion.LookRotation(Vector3.Scale(cameraTransform.forward, (new Vector3(1, 0, 1))).normalized);//xz

            // Each step turns the body by deltaTime × RotateSpeed of the remaining angle, so it
            // eases toward the camera facing and does not snap.
            targetRot = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * RotateSpeed);
            transform.rotation = targetRot;
            if (cameraControll != null)
            {
                cameraControll.SetCameraReset(RotateSpeed);
            }


            movefrontsequence = false;
        }


        /// <summary>
        /// 移動する足元から土煙を出す
        /// </summary>

        public void SetFootdebri()
        {
            // The speed test uses squared velocity against the squared threshold, so no square
            // root is needed.
            padThreshold = Padmag > padMagnitudeThreshold;
            SpeedThreshold = NowSpeed > SpeedMagnitudeThreshold || rb.velocity.sqrMagnitude > (SpeedMagnitudeThreshold) * (SpeedMagnitudeThreshold);
            // While walking, stick input never raises dust. SpeedThreshold is dropped only while
            // walking with control, so a move push while walking can still raise dust.
            if (IsWalk)
            {
                padThreshold = false;
            }
            if (CanControl && IsWalk)
            {
                SpeedThreshold = false;
            }

            if (padThreshold || SpeedThreshold)
            {
                // Time accumulates even in the air, but dust spawns only when grounded. The
                // counter resets either way.
                footdebriCounter += Time.deltaTime;
                if (footdebriCounter > footdebriTimer)
                {
                    if (IsGrounded)
                    {
                        for (int i = 0; i < FootPoints.Length; i++)
                        {
                            if (FootdebriPrefab != null)
                            {
                                Instantiate(FootdebriPrefab, FootPoints[i]);
                            }
                        }
                    }
                    footdebriCounter = 0;
                }
            }
        }

        public void SetSlideBoost(bool bt)
        {
            if (Pause)
            {
                return;
            }


            //スラスターブーストのクールダウン
            if (ThrustCooldownCounter > 0)
            {
                // The refill part of the gauge is drawn only after the burn is over, as elapsed
                // cooldown: with a 0.5 s cooldown and 0.2 s left, the gauge shows 0.3.
                ThrustCooldownCounter -= Time.deltaTime;
                if (ThrustCounter <= 0 && CoolDownThruster != null)
                {
                    if (ThrustCooldownCounter > 0)
                    {
                        CoolDownThruster.SetGaugeValue(ThrustCooldownTimer - ThrustCooldownCounter);
                    }
                }
            }

            //スラスターブーストの稼働時間
            if (ThrustCounter > 0)
            {
                // While burning, the gauge shows the burn time left. When the burn ends, its
                // maximum switches to the remaining cooldown, which is about ThrustCooldownTimer
                // because the counter started at the cooldown plus the burn.
                ThrustCounter -= Time.deltaTime;
                if (CoolDownThruster != null)
                {
                    if (ThrustCounter > 0)
                    {
                        CoolDownThruster.SetGaugeValue(ThrustCounter);
                    }
                    else
                    {
                        CoolDownThruster.SetMaxValue(ThrustCooldownCounter);
                    }
                }
            }



            // A burn needs the button, an expired cooldown and burn, hover mode and no move
            // playing.
            if (bt && ThrustCooldownCounter <= 0 && ThrustCounter <= 0 && !IsWalk && NowMotionNum == -1)
            //ターゲット動作入力中はブースト出来ないようにした。
            {

                xycache = xy;

                // With no input, the burn goes straight forward.
                if (xycache == Vector2.zero)
                {

                    xycache = new Vector2(0, 1);
                }

                float angle = DirectionAdjustCam(xycache);

                NowDirection = Quaternion.Euler(0, angle, 0) * Vector3.forward;


                preDirection = NowDirection;

                ThrustCounter = ThrustTimer;
                // The cooldown counter includes the burn time, so the wait after the burn is
                // exactly ThrustCooldownTimer.
                ThrustCooldownCounter = ThrustCooldownTimer + ThrustTimer;
                if (CoolDownThruster != null)
                {
                    CoolDownThruster.SetMaxValue(ThrustTimer);
                    CoolDownThruster.SetGaugeValue(ThrustCounter);
                }

                IsBoost = true;

                // A burn started on the ground leaves slide effects at each foot, facing the world
                // yaw of the burn, plus a thrust sound. A burn started in the air spawns the
                // stocked thruster effect.
                if (IsGrounded)
                {//踏ん張りエフェクトを複数個出し、その軌跡を残す
                    for (int i = 0; i < FootPoints.Length; i++)
                    {
                        if (SlidePrefab != null)
                        {
                            GameObject slideEffect = Instantiate(SlidePrefab, FootPoints[i]);

                            slideEffect.transform.rotation = Quaternion.Euler(0, angle + this.transform.rotation.eulerAngles.y, 0);

                            SlideEffects.Add(slideEffect);
                        }
                    }
                    if (SEThrustPrefab != null)
                    {
                        GameObject thrustSound = Instantiate(SEThrustPrefab, transform);
                        SlideEffects.Add(thrustSound);
                    }

                }

                else
                {//jump中で呼び出す
                    effectSpawner.SpawnandStockEfect(ThrusterName, ThrusterEffectStockID);
                }





                // Vertical speed is cancelled at the start of a burn, so a boost neither keeps a
                // fall nor keeps a rise.
                Vector3 vector = rb.velocity;
                vector.y = 0;
                rb.velocity = vector;

            }


            bool thrustmove = true;
            if (ThrustCounter <= 0)
            {
                thrustmove = false;
            }
            // A burn that began on the ground ends once the body leaves the ground, unless the
            // jump is already in its powered or coasting phases. Sliding off a ledge therefore
            // stops the burn.
            if (SlideEffects.Count > 0 && !IsGrounded && jumpsequence <= 1)
            {
                thrustmove = false;
                //地面から出たブーストエフェクトを消す
            }



            // This runs on every step without an active burn, so IsBoost, the air effect and the
            // slide list are cleared repeatedly.
            if (!thrustmove)
            {
                IsBoost = false;
                effectSpawner.RemoveEffectsbyID(ThrusterEffectStockID);


                for (int i = 0; i < SlideEffects.Count; i++)
                {
                    Destroy(SlideEffects[i]);
                }
                SlideEffects.Clear();
                return;
            }
            // While the burn runs, downward velocity is cut to 0 and upward velocity is kept.
            Vector3 velocity = rb.velocity;
            if (velocity.y < 0)
            {
                velocity.y = 0;
            }
            rb.velocity = velocity;
        }

        /// <summary>
        /// This ends the burn effect and resets the gauge, but ThrustCounter and
        /// ThrustCooldownCounter keep running, so the cooldown still applies.
        /// </summary>
        public void StopThrustEffect()
        {
            effectSpawner.RemoveEffectsbyID(ThrusterEffectStockID);
            if (CoolDownThruster != null)
            {
                CoolDownThruster.ResetGauge();
            }
            IsBoost = false;

        }

        /// <summary>
        /// Defaults trace as follows: a 0.2 s wind-up, then an impulse of 5, then 0.3 s of upward
        /// force at 9, then 0.3 s of coasting, then phase 4 until the ground ray hits.
        /// </summary>
        public void SetJump(bool jmp)
        {
            if (Pause)
            {
                return;
            }


            // A jump starts only from the ground, from phase 0 and with no move playing. The jump
            // effect and animator flag start at the press, before the body lifts.
            if (jmp && IsGrounded && jumpsequence == 0 && NowMotionNum == -1)
            //ターゲット動作入力中は出来ないようにした。
            {
                jumpsequence++;
                jumpseqcount = 0;
                animator.SetBool(IsJumpParamName, true);
                effectSpawner.SpawnandStockEfect(JumpName, JumpEffectStockID);
            }

            switch (jumpsequence)
            {
                case 1://jump=1アニメモーションを挟み上昇
                    jumpseqcount += Time.deltaTime;

                    if (jumpseqcount > jumpseqTimer[0])
                    {
                        // Impulse divides by mass, so the initial rise speed is jumpForce / mass.
                        rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                        asSEFly.Play();
                        jumpsequence++;
                        jumpseqcount = 0;
                    }
                    break;
                case 2://落下するまでロケットする
                    rb.AddForce(Vector3.up * jumpForce * 1.8f, ForceMode.Force);

                    jumpseqcount += Time.deltaTime;
                    if (jumpseqcount > jumpseqTimer[1])
                    {
                        jumpsequence++;
                        jumpseqcount = 0;
                    }
                    break;
                // Phase 4 has no case of its own. It only waits for landing, or for the stall
                // check further down.
                case 3:
                    jumpseqcount += Time.deltaTime;
                    if (jumpseqcount > jumpseqTimer[2])
                    {
                        jumpsequence++;
                    }
                    break;
            }
            //jumpsequenceがゼロになった時は、入力を受けずジャンプ始動アニメーションを実行中。ここで着地(処理的には地面についたから解除)するといつまで経ってもジャンプが始まらない
            if ((IsGrounded && jumpsequence > 2)
            || (IsGrounded && !preIsGrounded && jumpsequence == 0)
            )
            {
                // This resets on landing after the ascent (phase 3 or 4), or on touching down from
                // phase 0, for example after walking off a ledge. Phases 1 and 2 are excluded
                // because the body is still grounded during the wind-up.
                animator.SetBool(IsJumpParamName, false);
                jumpsequence = 0;
                if (LandingPrefab != null)
                {
                    for (int i = 0; i < LandingPrefab.Length; i++)
                    {
                        Instantiate(LandingPrefab[i], transform.position, transform.rotation);
                    }
                }
                effectSpawner.RemoveEffectsbyID(JumpEffectStockID);
                asSEFly.Stop();

            }

            if (!IsGrounded)
            {
                // In the air and nearly still (speed under 0.1) in phase 4, the jump is reset as
                // if landed, without landing effects.
                if (rb.velocity.sqrMagnitude < 0.01f)
                {
                    if (jumpsequence > 3)
                    {
                        animator.SetBool(IsJumpParamName, false);
                        jumpsequence = 0;
                        effectSpawner.RemoveEffectsbyID(JumpEffectStockID);
                        asSEFly.Stop();
                    }


                }


            }
            preIsGrounded = IsGrounded;
        }
        /// <summary>
        /// One ray straight down from the pivot, hitting any collider within raycastfootlevel,
        /// counts as grounded.
        /// </summary>
        private void GetGrounded()
        {
            IsGrounded = Physics.Raycast(transform.position, Vector3.down, raycastfootlevel);
        }


        /// <summary>
        /// 2つのカメラタイプを切り替える
        /// </summary>

        public void ToggleCamMode()
        {
            // This flips between moving relative to the body's facing and moving relative to the
            // camera, as described at MovebyCam.
            MovebyCam = !MovebyCam;
        }
        /// <summary>
        /// 2つのカメラタイプを切り替える
        /// </summary>

        public void ToggleCamforward()
        {
            // This flips whether the body keeps turning toward the camera even without forward
            // input.
            AlwaysForward = !AlwaysForward;
        }
        /// <summary>
        /// 2つのカメラタイプを切り替える
        /// </summary>
        /// <param name="a"></param>
        public void ChangeCamMode(bool a)
        {
            // This sets the same mode as ToggleCamMode, but directly.
            MovebyCam = a;
        }


        /// <summary>
        /// ポーズ制御
        /// </summary>
        /// <param name="a"></param>

        public void SetPause(bool a)
        {
            // A time scale of 0 also stops FixedUpdate, and the Pause checks in Update and the
            // public methods stop input and external calls.
            Pause = a;
            cameraControll.Pause = Pause;
            ikactiver.Pause = Pause;
            Time.timeScale = Pause ? 0 : 1;
        }
        /// <summary>
        /// This does the same as SetPause, with the opposite of the current pause state.
        /// </summary>
        public void TogglePause()
        {
            Pause = !Pause;
            ikactiver.Pause = Pause;
            cameraControll.Pause = Pause;
            Time.timeScale = Pause ? 0 : 1;
        }
        /// <summary>
        /// The IK targets are refreshed every step. During a move, both curves are sampled at the
        /// elapsed fraction: with a 2 s move and 0.5 s left, t is 0.75. Without a move the IK
        /// weight is 1.
        /// </summary>
        public void IKcontrol(){
                                        if (Pause)
                {
                    return;
                }
            ikactiver.TargetCamera=cameraControll.GetNowCamRootTransform();
            ikactiver.TargetPoint = cameraControll.GetNowCenterTransform();


            if (MotiontransitionCount > 0)
            {
                if (wazaArtsData[NowMotionNum].enableLookAt)
                {
                    ikactiver.TargetIKweight = wazaArtsData[NowMotionNum].LookAtWeightCurve.Evaluate((MotiontransitionTime - MotiontransitionCount) / MotiontransitionTime);

                }
                else
                {
                    ikactiver.TargetIKweight = 0;
                }
                for (int i = 0; i < wazaArtsData[NowMotionNum].AimPointNames.Length; i++)
                {
                    ikactiver.SetAimWeight(wazaArtsData[NowMotionNum].AimIDs[i], wazaArtsData[NowMotionNum].AimWeightCurve.Evaluate((MotiontransitionTime - MotiontransitionCount) / MotiontransitionTime));
                }

            }
            else
            {
                ikactiver.TargetIKweight = 1;
            }
        }
        /// <summary>
        /// The value is clamped to 0.01–2.5 and reaches rb.drag on the next FixedUpdate.
        /// </summary>
        public void SetDrag(float a){
            a=Mathf.Clamp(a,0.01f,2.5f);
            drag=a;
        }
        /// <summary>
        /// The value is clamped to 1–3.5 and applies to the next move force computed while
        /// boosting.
        /// </summary>
        public void SetBoostSpeed(float a){
            a=Mathf.Clamp(a,1,3.5f);
            BoostAddSpeed=a;

        }
        /// <summary>
        /// The value is clamped to 0.1–2.5 and applies from the next burn on. A cooldown already
        /// counting keeps its current value.
        /// </summary>
        public void SetBoostCooldownTimer(float a){
            a=Mathf.Clamp(a,0.1f,2.5f);
            ThrustCooldownTimer=a;
            if (CoolDownThruster != null)
            {
                CoolDownThruster.SetMaxValue(ThrustCooldownTimer);
            }
        }
        /// <summary>
        /// With the timer at 0, the next FixedUpdate restores control, and AddForceMotion then ends
        /// the move and resets its state.
        /// </summary>
        public void StopPose()
        {
            MotiontransitionCount = 0;
        }
    }
}

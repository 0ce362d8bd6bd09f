/*
 * Builds the whole demo scene in code: static boxes, cameras, a screen-space canvas with pads,
 * reticle, gauges and buttons, reusable prefabs, the face and waza databases, then a player and a
 * second character whose components are wired to all of these. Build is the entry point and must
 * run before any frame. It empties Host and Assets first. It then creates objects in dependency
 * order, because later components take earlier objects as field values. Every component field is
 * filled through Set, which matches fields by name, private ones included, so each name string
 * must exactly equal a field on that component's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using CombatGirlsCharacterPack;
using PELRIZO;
using The_Amazing_Impact_VFX;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The demo scene, built in code the way Unity's scene loader would hold it: every script of src/, wired as its
/// inspector fields say. Private [SerializeField] fields are set by reflection, as the loader does.
/// </summary>
public static class DemoScene
{
    /// <summary>
    /// These are layer numbers, not masks. Where a field wants a LayerMask the code shifts them:
    /// TargetLayer 8 becomes 1 &lt;&lt; 8 = 256, ObstacleLayer 9 becomes 512 and PlayerLayer 10
    /// becomes 1024.
    /// </summary>
    public const int TargetLayer = 8, ObstacleLayer = 9, PlayerLayer = 10;
    /// <summary>
    /// Holds the databases by their name and is filled by Build. Program's call command looks a
    /// name up here before it searches scene objects, so a key such as FaceDatabase must equal the
    /// name typed there.
    /// </summary>
    public static readonly Dictionary<string, ScriptableObject> Assets = new Dictionary<string, ScriptableObject>();

    /// <summary>Sets fields by name, private ones included: pairs of name and value.</summary>
    public static T Set<T>(T target, params object[] fields)
    {
        // Steps two at a time: fields[i] must be a string field name and fields[i + 1] its value.
        // An odd count reads past the end and throws IndexOutOfRangeException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // First takes the first field with that name and throws InvalidOperationException when
            // there is none, so a misspelt name stops Build. The value must fit the field's type.
            UnityEngine.Object.Fields(target.GetType()).First(f => f.Name == (string)fields[i]).SetValue(target, fields[i + 1]);
        }
        return target;
    }

    /// <summary>
    /// Sets the parent before localPosition, so localPosition is measured from the parent. With a
    /// null parent it is the world position, which Drone relies on to place an unparented drone.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.parent = parent;
        g.transform.localPosition = localPosition;
        return g;
    }

    /// <summary>
    /// Adds the component, then fills its fields from the same name-value pairs that Set takes.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component => Set(g.AddComponent<T>(), fields);

    /// <summary>
    /// Ground is 200 by 1 by 200 and centred at y -0.5, so its top face lies at y 0, the level of
    /// the player's feet.
    /// </summary>
    static GameObject Box(string name, Vector3 position, Vector3 size, int layer)
    {
        GameObject g = Obj(name, null, position);
        g.layer = layer;
        Add<BoxCollider>(g, "size", size);
        return g;
    }

    /// <summary>
    /// Prefabs are unparented objects at the origin, handed to Host.MarkAsset. Below they are only
    /// passed to components as field values.
    /// </summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject g = Obj(name, null, Vector3.zero, components);
        Host.MarkAsset(g);
        return g;
    }

    /// <summary>
    /// The AudioSource clip is named after the prefab. Only a positive destroyTime adds a
    /// DestroyDelay. With the default 0, HoverSound and FlySound get none, while ThrustSound,
    /// LaunchSound and the landing and step sounds get 1 second.
    /// </summary>
    static GameObject Sound(string name, float destroyTime = 0)
    {
        GameObject g = Prefab(name, typeof(AudioSource));
        g.GetComponent<AudioSource>().clip = new AudioClip(name);
        if (destroyTime > 0) { Add<DestroyDelay>(g, "DestroyTime", destroyTime); }
        return g;
    }

    /// <summary>
    /// Shared base of Missile and Shot: a 0.3 m trigger box and a samplehit, both reusing the same
    /// spark and smoke prefabs. The caller then adds the component that differs.
    /// </summary>
    static GameObject Projectile(string name, GameObject spark, GameObject smoke)
    {
        GameObject g = Prefab(name);
        Add<BoxCollider>(g, "isTrigger", true, "size", new Vector3(0.3f, 0.3f, 0.3f));
        // hitlayer takes the bare layer number 8, while obstructionlayer takes a mask with bit 9
        // set, 1 << 9 = 512.
        Add<samplehit>(g, "hitlayer", TargetLayer, "obstructionlayer", (LayerMask)(1 << ObstacleLayer), "hittimer", 0.1f,
            "HitObjects", new[] { spark }, "ObstructionObjects", new[] { smoke }, "destroy", true);
        return g;
    }

    /// <summary>
    /// localPosition is a pixel offset from the parent, and the size is set through sizeDelta.
    /// </summary>
    static Image Ui(string name, Transform parent, Vector3 localPosition, Vector2 size)
    {
        GameObject g = Obj(name, parent, localPosition, typeof(RectTransform));
        ((RectTransform)g.transform).sizeDelta = size;
        return g.AddComponent<Image>();
    }

    static RectTransform Rect(GameObject g) => (RectTransform)g.transform;

    /// <summary>
    /// Creates the RectTransform and the control in one GameObject constructor and returns the
    /// control with no fields set.
    /// </summary>
    static T Control<T>(string name, Transform parent, Vector3 localPosition) where T : Component =>
        Obj(name, parent, localPosition, typeof(RectTransform), typeof(T)).GetComponent<T>();

    /// <summary>
    /// Makes one new Material per name, in order, so index i is matID i once a renderer receives
    /// the array.
    /// </summary>
    static Material[] Materials(params string[] names) => Array.ConvertAll(names, n => new Material(n));

    /// <summary>
    /// The English name becomes FacialExpName. That is the string the other references use:
    /// DefaultFaceName, blinkpresetname, TempLipName and FaceExpPresetName. The Japanese name comes
    /// first in the language pair. shapes and values go pairwise, so both arrays must have the same
    /// length. Blinkintensity is 0.8 for every preset built here.
    /// </summary>
    static DatabaseFaceExp.FaceShapeSet Face(string jp, string en, string[] shapes, float[] values, bool canBlink = true, bool canSpeak = true,
        bool effect = false, bool faceEdit = false) => new DatabaseFaceExp.FaceShapeSet
    {
        FacialExpName = en, FacialExpName_language = new[] { jp, en }, ShapeName = shapes, ShapeValue = values,
        CanBlink = canBlink, CanSpeak = canSpeak, Effect = effect, FaceEdit = faceEdit, Blinkintensity = 0.8f,
    };

    /// <summary>
    /// UseGravity is true for every pusher built here.
    /// </summary>
    static Database_BMGWaza.Pusher Push(Database_BMGWaza.Addforcetype type, Vector3 vector, float multiple, float pushTime, float duration) =>
        new Database_BMGWaza.Pusher { Pushtype = type, PushVector = vector, multiple = multiple, PushTime = pushTime, Duration = duration, UseGravity = true };

    /// <summary>
    /// name is the move's AnimeMotionName, the same string that FaceControllerv2's ActionName
    /// "Kick" repeats below.
    /// </summary>
    static Database_BMGWaza.WazaArtsData Move(string name, float time, Database_BMGWaza.HandAttitude hand, bool canMove, params Database_BMGWaza.Pusher[] pushers) =>
        new Database_BMGWaza.WazaArtsData { AnimeMotionName = name, MotionPlayTime = time, handAttitude = hand, CanMove = canMove, pushers = pushers };

    public static void Build()
    {
        // Assets is emptied before the databases are made again, so a second Build does not keep
        // the previous entries.
        Host.Clear();
        Assets.Clear();

        // Ground, target and wall.
        Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200), 0);
        // The target box spans y 1.8 to 2.4 twelve metres ahead, around the height of the player's
        // camera pivot at 1.8. It is the only object on TargetLayer, the layer in CameraControll's
        // targetLayers mask.
        Box("Target", new Vector3(1.2f, 2.1f, 12), new Vector3(0.5f, 0.6f, 0.5f), TargetLayer);
        // The wall is the only ObstacleLayer object, the layer named by the projectiles'
        // obstructionlayer mask.
        Box("Wall", new Vector3(-6, 1.5f, 6), new Vector3(1, 3, 6), ObstacleLayer);

        // Cameras.
        GameObject mainCamera = Obj("Main Camera", null, Vector3.zero, typeof(Camera), typeof(CinemachineBrain));
        // Unity's Camera.main finds the camera by this tag.
        mainCamera.tag = "MainCamera";
        // One UI AudioSource, with no clip and playOnAwake off, is shared by ObjectActiveToggle
        // and CameraControll.
        AudioSource uiSound = Add<AudioSource>(mainCamera, "playOnAwake", false);
        // The virtual camera gets no fields here; CameraControll receives it in BuildPlayer.
        GameObject virtualCamera = Obj("Virtual Camera", null, Vector3.zero, typeof(CinemachineVirtualCamera), typeof(Cinemachine3rdPersonFollow));

        // Canvas and UI, in screen pixels.
        GameObject canvas = Obj("Canvas", null, new Vector3(640, 360, 0), typeof(RectTransform), typeof(Canvas));
        // The canvas sits at (640, 360), the centre of a 1280 by 720 screen, so children are pixel
        // offsets from the centre. MovePad at (-440, -200) lands at screen (200, 160) and
        // CameraPad at (1080, 160).
        Transform ui = canvas.transform;
        SimpleVPad movePad = Pad("MovePad", ui, new Vector3(-440, -200, 0));
        SimpleVPad cameraPad = Pad("CameraPad", ui, new Vector3(440, -200, 0));
        // The reticle holds three overlaid images at its centre, handed to CameraControll as the
        // default, target-found and locked views.
        GameObject reticle = Obj("Reticle", ui, Vector3.zero, typeof(RectTransform));
        Image defaultCenter = Ui("DefaultCenter", reticle.transform, Vector3.zero, new Vector2(32, 32));
        Image targetFind = Ui("TargetFind", reticle.transform, Vector3.zero, new Vector2(64, 64));
        Image targetLock = Ui("TargetLock", reticle.transform, Vector3.zero, new Vector2(64, 64));
        // The gauges land at screen (100, 620) and (220, 620).
        UIRadialGauge thrusterGauge = Gauge("ThrusterGauge", ui, new Vector3(-540, 260, 0));
        UIRadialGauge wazaGauge = Gauge("WazaGauge", ui, new Vector3(-420, 260, 0));
        Toggle rootMotionToggle = Control<Toggle>("RootMotionToggle", ui, new Vector3(500, 300, 0));
        Button hatButton = Control<Button>("HatButton", ui, new Vector3(500, 250, 0));
        Button glassesButton = Control<Button>("GlassesButton", ui, new Vector3(500, 200, 0));
        Button panelAButton = Control<Button>("PanelAButton", ui, new Vector3(500, 150, 0));
        Button panelBButton = Control<Button>("PanelBButton", ui, new Vector3(500, 100, 0));
        // Both panels share one place and start hidden. ButtonByButtonController lists each one
        // with the other as the panel to deactivate.
        GameObject panelA = Ui("PanelA", ui, new Vector3(300, 0, 0), new Vector2(200, 300)).gameObject;
        GameObject panelB = Ui("PanelB", ui, new Vector3(300, 0, 0), new Vector2(200, 300)).gameObject;
        panelA.SetActive(false);
        panelB.SetActive(false);

        // Prefabs.
        GameObject spark = Prefab("Spark", typeof(SEPut));
        // Prefab already added SEPut, so Set fills that existing component instead of adding
        // another.
        Set(spark.GetComponent<SEPut>(), "SE_Random", new[] { new AudioClip("spark1"), new AudioClip("spark2") }, "DestroyTimer", 1f);
        GameObject smoke = Prefab("Smoke");
        Add<SelfDestruct>(smoke, "selfdestruct_in", 1f);
        // Missile and Shot differ only in the mover added after Projectile. They are also the
        // prefabs of the Homing and Shot effects.
        GameObject missile = Projectile("Missile", spark, smoke);
        Add<SampleHoming>(missile, "speed", 15f, "starttime", 0.2f, "maxLifetime", 5f, "hitDistance", 0.3f);
        GameObject shot = Projectile("Shot", spark, smoke);
        Add<SampleProjectile>(shot, "speed", 30f, "TargetCam", true, "maxDistance", 40f, "maxLifetime", 3f);
        GameObject dust = Prefab("Dust");
        Add<DestroyDelay>(dust, "DestroyTime", 0.3f);
        GameObject slideMark = Prefab("SlideMark");
        // Unlike Dust, SlideMark also sets Hide.
        Add<DestroyDelay>(slideMark, "DestroyTime", 0.5f, "Hide", true);
        // MoveTrail has no components of its own.
        GameObject moveTrail = Prefab("MoveTrail");

        // Databases.
        var faceDatabase = ScriptableObject.CreateInstance<DatabaseFaceExp>();
        // The asset's name is its key in Assets.
        faceDatabase.name = "FaceDatabase";
        // Every shape name used here is also a blend shape added to FaceMesh in BuildPlayer. Angry
        // passes false, false by position, which turns off both CanBlink and CanSpeak. Blush and
        // Tears set only effect or faceEdit by name.
        faceDatabase.FaceExpPreset = new[]
        {
            Face("通常", "Neutral", new[] { "smile" }, new[] { 20f }),
            Face("まばたき", "Blink", new[] { "eye_close" }, new[] { 100f }),
            Face("あ", "A", new[] { "mouth_a" }, new[] { 100f }),
            Face("い", "I", new[] { "mouth_i" }, new[] { 100f }),
            Face("喜び", "Joy", new[] { "smile", "mouth_a" }, new[] { 100f, 40f }),
            Face("怒り", "Angry", new[] { "angry" }, new[] { 100f }, false, false),
            Face("照れ", "Blush", new[] { "cheek", "smile" }, new[] { 100f, 60f }, effect: true),
            Face("涙", "Tears", new[] { "tear" }, new[] { 100f }, faceEdit: true),
            Face("驚き", "Surprise", new[] { "mouth_o", "brow_up" }, new[] { 100f, 80f }),
        };
        var wazaDatabase = ScriptableObject.CreateInstance<Database_BMGWaza>();
        wazaDatabase.name = "WazaDatabase";
        var none = Database_BMGWaza.HandAttitude.none;
        // Array order fixes the indices used just below: 0 Kick, 1 Slash, 2 Cannon, 3 Sheathe, 4
        // Fold, 5 Wave, 6 Spin. Inserting or reordering entries moves the look-at and CantDual
        // settings onto other moves.
        wazaDatabase.wazaArtsData = new[]
        {
            Move("Kick", 0.8f, none, false, Push(Database_BMGWaza.Addforcetype.Impulse, new Vector3(0, 0, 4), 1, 0, 0.2f),
                Push(Database_BMGWaza.Addforcetype.VelocityChange, new Vector3(0, 2, 0), 0, 0, 0.2f)),
            Move("Slash", 1.0f, Database_BMGWaza.HandAttitude.RhandWeapon, false, Push(Database_BMGWaza.Addforcetype.Force, new Vector3(0, 0, 200), 0.5f, 0.2f, 0.2f)),
            Move("Cannon", 1.0f, Database_BMGWaza.HandAttitude.LhandWeapon, true, Push(Database_BMGWaza.Addforcetype.Acceleration, new Vector3(0, 0, -20), 1, 0.2f, 0.2f)),
            Move("Sheathe", 0.5f, Database_BMGWaza.HandAttitude.Rhandsheath, true),
            Move("Fold", 0.5f, Database_BMGWaza.HandAttitude.Lhandfold, true),
            Move("Wave", 1.0f, none, true),
            Move("Spin", 1.0f, none, false, Push(Database_BMGWaza.Addforcetype.Force, new Vector3(0, 0, 100), 1, 0.3f, 0.1f)),
        };
        // Index 1 is Slash, the right-hand weapon move.
        Database_BMGWaza.WazaArtsData slash = wazaDatabase.wazaArtsData[1];
        slash.AimOwn = slash.enableLookAt = true;
        // A tent curve: 0 at the start, 1 at 0.5 and 0 at 1. With this AnimationCurve's linear
        // evaluation, time 0.25 gives 0.5.
        slash.LookAtWeightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        // RightArm is the same string as the AimPointName of the IKactiver constraint on the
        // player.
        slash.AimPointNames = new[] { "RightArm" };
        slash.AimWeightCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        // Index 6 is Spin.
        wazaDatabase.wazaArtsData[6].CantDual = true;
        Assets[faceDatabase.name] = faceDatabase;
        Assets[wazaDatabase.name] = wazaDatabase;

        // The player takes every UI element, database and prefab made above; the girl takes only
        // the toggle, buttons and panels.
        BuildPlayer(mainCamera, virtualCamera.GetComponent<CinemachineVirtualCamera>(), uiSound, movePad, cameraPad, reticle,
            defaultCenter.gameObject, targetFind.gameObject, targetLock.gameObject, thrusterGauge, wazaGauge, faceDatabase, wazaDatabase,
            missile, shot, dust, slideMark, moveTrail);
        BuildGirl(rootMotionToggle, hatButton, glassesButton, panelAButton, panelBButton, panelA, panelB);
    }

    static void BuildPlayer(GameObject mainCamera, CinemachineVirtualCamera virtualCamera, AudioSource uiSound, SimpleVPad movePad,
        SimpleVPad cameraPad, GameObject reticle, GameObject defaultCenter, GameObject targetFind, GameObject targetLock,
        UIRadialGauge thrusterGauge, UIRadialGauge wazaGauge, DatabaseFaceExp faceDatabase, Database_BMGWaza wazaDatabase,
        GameObject missile, GameObject shot, GameObject dust, GameObject slideMark, GameObject moveTrail)
    {
        // The player's pivot is the middle of its body, one metre above the ground.
        GameObject player = Obj("Player", null, new Vector3(0, 1, 0), typeof(Rigidbody));
        // PlayerLayer 10 is the layer in CameraControll's IgnoreTarget mask, 1 << 10 = 1024.
        player.layer = PlayerLayer;
        // The box is 2 m tall and centred on the pivot at y 1, so it spans y 0 to 2 and rests on
        // the ground's top face.
        Add<BoxCollider>(player, "size", new Vector3(0.6f, 2, 0.6f));
        // Layer order gives indices 0 Base Layer through 5 Bsize. SetLayerNames starts Base Layer
        // at weight 1 and the rest at 0.
        player.AddComponent<Animator>().SetLayerNames("Base Layer", "Bipedal", "Slide", "RArm", "LArm", "Bsize");
        Transform p = player.transform;
        // Children are local to the player: CameraPivot at 0.8 is world y 1.8, and FootL and FootR
        // at -1 sit at world y 0.
        GameObject pivot = Obj("CameraPivot", p, new Vector3(0, 0.8f, 0));
        GameObject head = Obj("Head", p, new Vector3(0, 0.7f, 0));
        GameObject rightArm = Obj("RightArm", p, new Vector3(0.3f, 0.4f, 0));
        GameObject muzzle = Obj("Muzzle", rightArm.transform, new Vector3(0, 0, 0.5f));
        GameObject backpack = Obj("Backpack", p, new Vector3(0, 0.5f, -0.3f));
        // feet serves as ThrusterTPC's FootPoints, and feet[0] is also the Jump effect's point.
        Transform[] feet = { Obj("FootL", p, new Vector3(-0.15f, -1, 0)).transform, Obj("FootR", p, new Vector3(0.15f, -1, 0)).transform };
        Transform[] trailPoints = { Obj("TrailPoint", p, new Vector3(0, 0.5f, -0.4f)).transform };
        // These are children of Backpack, so LaunchPointL is at player-local (-0.3, 0.8, -0.3).
        Transform[] launchPoints = { Obj("LaunchPointL", backpack.transform, new Vector3(-0.3f, 0.3f, 0)).transform,
            Obj("LaunchPointR", backpack.transform, new Vector3(0.3f, 0.3f, 0)).transform };
        GameObject wings = Obj("Wings", p, new Vector3(0, 0.4f, -0.4f));
        GameObject wingLights = Obj("WingLights", p, new Vector3(0, 0.4f, -0.5f));

        var faceMesh = new Mesh { name = "FaceMesh" };
        // FaceMesh gets one blend shape per name the face presets use, added in this order, so
        // smile is index 0 and tear index 8. A shape that a new preset uses must be added to this
        // list too.
        foreach (string shape in new[] { "smile", "eye_close", "mouth_a", "mouth_i", "mouth_o", "brow_up", "angry", "cheek", "tear" })
        {
            faceMesh.AddBlendShapeFrame(shape, 100, null, null, null);
        }
        var face = Obj("Face", head.transform, new Vector3(0, 0.1f, 0.1f)).AddComponent<SkinnedMeshRenderer>();
        face.sharedMesh = faceMesh;
        var body = Obj("Body", p, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        // Body has Suit as material 0 and Skin as material 1, the matIDs CharaMaterialChangerV2
        // uses below.
        Material[] bodyMaterials = Materials("Suit", "Skin");
        body.sharedMaterials = bodyMaterials;

        // Binds the aim point name RightArm, which Slash lists in AimPointNames, to the RightArm
        // transform at weight 1.
        var ik = Add<IKactiver>(player, "subAimConstraints", new[] { new IKactiver.SubAimConstraint { AimPointName = "RightArm", bone = rightArm.transform, weight = 1 } });
        // Presets refer to effects by effectName, and Barrage names two of them, Shot and Homing.
        // Thruster and Jump are stocked and released as children of their points. Shot and Homing
        // are not stocked and are released at the root.
        var effectManager = Add<EffectManager>(player,
            "effects", new List<EffectManager.EffectData>
            {
                Effect("Thruster", Prefab("ThrusterFlame"), backpack.transform, true, EffectManager.release.child),
                Effect("Jump", Prefab("JumpFlame"), feet[0], true, EffectManager.release.child),
                Effect("Shot", shot, muzzle.transform, false, EffectManager.release.root),
                Effect("Homing", missile, backpack.transform, false, EffectManager.release.root),
            },
            "effectpresets", new List<EffectManager.EffectPreset>
            {
                new EffectManager.EffectPreset { effectpresetName = "Thruster", effectNames = new[] { "Thruster" } },
                new EffectManager.EffectPreset { effectpresetName = "Jump", effectNames = new[] { "Jump" } },
                new EffectManager.EffectPreset { effectpresetName = "Shot", effectNames = new[] { "Shot" } },
                new EffectManager.EffectPreset { effectpresetName = "Barrage", effectNames = new[] { "Shot", "Homing" } },
            });
        // EffectSpawner, ThrusterTPC and the drones' waypoint events all share this one
        // EffectManager through effectSpawner.
        var effectSpawner = Add<EffectSpawner>(player, "effectManager", effectManager);
        // Wings is its only object, and its click plays on the shared UI source. DroneManager
        // keeps its ToggleActivate as a reserve event.
        var objectActiveToggle = Add<ObjectActiveToggle>(player, "gameObjects", new[] { wings }, "audioSource", uiSound, "ClickSound", new AudioClip("click"));
        // Drones are built before ThrusterTPC because it takes droneManager. Side -1 puts Drone1
        // on the player's left and side 1 puts Drone2 on the right.
        var droneManager = Add<DroneManager>(player, "droneWaypointMovers", new[] { Drone("Drone1", p, -1, effectSpawner), Drone("Drone2", p, 1, effectSpawner) },
            "ReserveEvents", new[] { Event(objectActiveToggle.ToggleActivate) });
        // ThrusterName and JumpName are the same strings as the Thruster and Jump effects and
        // presets above.
        Add<ThrusterTPC>(player, "CoolDownThruster", thrusterGauge, "ThrustCooldownTimer", 1f, "database_BMGWaza", wazaDatabase, "CoolDownWaza", wazaGauge,
            "simpleVPad", movePad, "effectSpawner", effectSpawner, "ThrusterName", "Thruster", "JumpName", "Jump",
            "MoveTrailPoints", trailPoints, "MoveTrailPrefab", moveTrail, "FootPoints", feet, "SlidePrefab", slideMark, "FootdebriPrefab", dust,
            "SEThrustPrefab", Sound("ThrustSound", 1), "SEFootPrefab", Sound("HoverSound"), "SEFlyPrefab", Sound("FlySound"),
            "LandingPrefab", new[] { Sound("LandingSound", 1) }, "WalkingPrefab", new[] { Sound("StepSound", 1) },
            "padMagnitudeThreshold", 0.5f, "SpeedMagnitudeThreshold", 5f, "droneManager", droneManager);
        // targetLayers 256 selects the Target box, and IgnoreTarget 1024 is the player's layer.
        // The lock-on sounds play on the shared uiSound.
        Add<CameraControll>(player, "CameraPivot", pivot.transform, "virtualCamera", virtualCamera, "asSELockOn", uiSound,
            "SE_LockOn", new AudioClip("lockon"), "SE_LockOnRelease", new AudioClip("release"), "SE_TargetOn", new AudioClip("targeton"),
            "targetLayers", (LayerMask)(1 << TargetLayer), "AimTRootPoint", Rect(reticle), "DefaultcenterUI", defaultCenter,
            "TargetfindfUI", targetFind, "TargetLockUI", targetLock, "MainCam", mainCamera.GetComponent<Camera>(),
            "IgnoreTarget", (LayerMask)(1 << PlayerLayer), "mousewheelspeed", 2f, "SimpleVPad", cameraPad);
        // DefaultFaceName, blinkpresetname, TempLipName and FaceExpPresetName all name
        // FacialExpName values from the face database. KickFace lists Angry then Joy with 0.3 and
        // 0.4 s.
        Add<FaceControllerv2>(player, "FaceRenderer", face, "DefaultFaceName", "Neutral", "dataBaseFaceExp", faceDatabase,
            "blinkpresetname", "Blink", "TempLipName", new[] { "A", "I" }, "rapidExpressions", new[]
            {
                new FaceControllerv2.RapidExpressions { PresetName = "KickFace", FaceExpPresetName = new[] { "Angry", "Joy" }, IntervalTime = new[] { 0.3f, 0.4f }, ActionName = "Kick" },
            });
        // matID 0 cycles the suit material among three presets, and matID 1 recolours the skin
        // material white, blue or red, both on the same body renderer.
        Add<CharaMaterialChangerV2>(player, "OnStart", true,
            "CharacterRendererMaterialSettings", new[] { new CharaMaterialChangerV2.CharaMatAssign { renderer = body, matID = 0, PresetMat = Materials("SuitBlack", "SuitWhite", "SuitRed") } },
            "ColorChangeMaterialSettings", new[] { new CharaMaterialChangerV2.ColorChangeMatAssign { renderer = body, matID = 1, PresetColor = new[] { Color.white, Color.blue, Color.red } } });
        // Missile is both the launcher's prefab and the Homing effect's prefab.
        Add<MissileLauncher>(player, "MissilePrefab", missile, "LaunchPoints", launchPoints, "launchEffectPrefab", Sound("LaunchSound", 1));
        Add<AniSlider>(player, "animator", player.GetComponent<Animator>());
        // sourceBone is the camera pivot, and head is the only target bone.
        Add<BoneRotationSync>(player, "sourceBone", pivot.transform, "targetBones", new[] { head.transform });
        // Wings is the base object and WingLights the synced one.
        Add<ActiveSyncer2>(player, "Active", true, "BaseObject", wings, "SyncObjects", new[] { wingLights });
        // Program's read loop ends once Host.quitRequested is set.
        player.AddComponent<QuitGame>();
    }

    /// <summary>
    /// scale is 1 for every effect built here.
    /// </summary>
    static EffectManager.EffectData Effect(string name, GameObject prefab, Transform point, bool stock, EffectManager.release release) =>
        new EffectManager.EffectData { effectName = name, effectPrefab = prefab, effectPoint = point, scale = 1, Stock = stock, release = release };

    /// <summary>
    /// Wraps one listener in a new UnityEvent for fields that take events.
    /// </summary>
    static UnityEvent Event(UnityAction action)
    {
        var e = new UnityEvent();
        e.AddListener(action);
        return e;
    }

    /// <summary>
    /// Builds one drone and returns its mover. The base point and both waypoints are children of
    /// the player, so they are local offsets. For side -1 the base is at (-0.5, 0.8, -0.4) and the
    /// waypoints at (-1.5, 2, 0) and (-3, 2.5, 4). The drone itself has no parent and starts at the
    /// base point's world position, which with the player unrotated at (0, 1, 0) is (-0.5, 1.8,
    /// -0.4).
    /// </summary>
    static DroneWaypointMover Drone(string name, Transform player, float side, EffectSpawner effectSpawner)
    {
        Transform basePoint = Obj(name + "Base", player, new Vector3(side * 0.5f, 0.8f, -0.4f)).transform;
        GameObject drone = Obj(name, null, basePoint.position);
        GameObject light = Obj(name + "Light", drone.transform, Vector3.zero);
        // The light starts off; only the OnStart and OnEnd events switch it.
        light.SetActive(false);
        var waypoints = new List<DroneWaypointMover.Waypoint>();
        foreach (Vector3 at in new[] { new Vector3(side * 1.5f, 2, 0), new Vector3(side * 3, 2.5f, 4) })
        {
            // The suffix is read before Add, so the points are named Point1 and Point2. Each
            // waypoint's event spawns Shot through the shared spawner, which the lambda captures.
            waypoints.Add(new DroneWaypointMover.Waypoint { wayposition = Obj(name + "Point" + (waypoints.Count + 1), player, at).transform,
                adjustrotate = new Vector3(-90, 0, 0), waitTime = 0.2f, OnWaypointReach = Event(() => effectSpawner.SpawnEffect("Shot")) });
        }
        return Add<DroneWaypointMover>(drone, "waypoints", waypoints, "BasePoint", basePoint, "startAutomatically", false,
            "OnStart", Event(() => light.SetActive(true)), "OnEnd", Event(() => light.SetActive(false)));
    }

    static void BuildGirl(Toggle rootMotionToggle, Button hatButton, Button glassesButton, Button panelAButton, Button panelBButton, GameObject panelA, GameObject panelB)
    {
        // The girl stands at (4, 0, 2) with a plain Animator that keeps the single default layer.
        GameObject girl = Obj("Girl", null, new Vector3(4, 0, 2), typeof(Animator));
        var girlBody = Obj("GirlBody", girl.transform, Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        girlBody.sharedMaterials = Materials("Casual");
        // Only HairShort starts active, and ObjectToggle receives all three in this order.
        GameObject[] hair = { Obj("HairShort", girl.transform, Vector3.zero), Obj("HairLong", girl.transform, Vector3.zero), Obj("HairTwin", girl.transform, Vector3.zero) };
        hair[1].SetActive(false);
        hair[2].SetActive(false);
        GameObject hat = Obj("Hat", girl.transform, new Vector3(0, 1.7f, 0));
        GameObject glasses = Obj("Glasses", girl.transform, new Vector3(0, 1.55f, 0.1f));
        // The hat starts shown and the glasses hidden.
        glasses.SetActive(false);
        Add<AnimatorControl>(girl, "rootMotionToggle", rootMotionToggle);
        Add<MaterialChanger>(girl, "characterMeshRenderers", new List<SkinnedMeshRenderer> { girlBody }, "materials", new List<Material>(Materials("Casual", "Uniform", "Swimsuit")));
        Add<ObjectToggle>(girl, "objects", new List<GameObject>(hair));
        // The group lists hat and glasses in the same order as hatButton and glassesButton.
        Add<ObjectController>(girl, "objectGroups", new[] { new ObjectGroup { objectsToToggle = new[] { hat, glasses }, buttons = new[] { hatButton, glassesButton } } });
        // Each group activates one panel and lists the other to deactivate, so the two groups
        // mirror each other.
        Add<ButtonByButtonController>(girl, "groups", new List<GameObjectGroup>
        {
            new GameObjectGroup { button = panelAButton, objectToActivate = panelA, objectsToDeactivate = new List<GameObject> { panelB } },
            new GameObjectGroup { button = panelBButton, objectToActivate = panelB, objectsToDeactivate = new List<GameObject> { panelA } },
        });
    }

    /// <summary>
    /// The handle is a child of the background, 80 px inside a 200 px square, and the pad receives
    /// both RectTransforms.
    /// </summary>
    static SimpleVPad Pad(string name, Transform parent, Vector3 localPosition)
    {
        GameObject pad = Obj(name, parent, localPosition, typeof(RectTransform));
        Image background = Ui("Background", pad.transform, Vector3.zero, new Vector2(200, 200));
        Image handle = Ui("Handle", background.transform, Vector3.zero, new Vector2(80, 80));
        return Add<SimpleVPad>(pad, "background", Rect(background.gameObject), "handle", Rect(handle.gameObject));
    }

    static UIRadialGauge Gauge(string name, Transform parent, Vector3 localPosition)
    {
        GameObject g = Obj(name, parent, localPosition, typeof(RectTransform));
        Image gauge = Ui("Gauge", g.transform, Vector3.zero, new Vector2(100, 100));
        // The fill starts at 0.75.
        gauge.fillAmount = 0.75f;
        Image mask = Ui("Mask", g.transform, Vector3.zero, new Vector2(100, 100));
        var gradient = new Gradient();
        // Goes from green at 0 to red at 0.75 with full alpha. With this Gradient, 0.375 gives the
        // halfway colour and anything from 0.75 up stays red.
        gradient.SetKeys(new[] { new GradientColorKey(Color.green, 0), new GradientColorKey(Color.red, 0.75f) }, new[] { new GradientAlphaKey(1, 0) });
        return Add<UIRadialGauge>(g, "healthImage", gauge, "MaskImage", mask, "colorGradient", gradient);
    }
}

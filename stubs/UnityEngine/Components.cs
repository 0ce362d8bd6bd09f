// A stand-in for Unity's rendering, animation and audio components that lets the scripts run here: they keep the state a player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; colors = new Dictionary<string, Color>(source.colors); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public override string ToString() => name + string.Concat(colors.Select(c => $" {c.Key}={c.Value}"));
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
        bool instanced;

        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                if (shared.Length == 0) { shared = new Material[1]; }
                shared[0] = value;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Mesh mesh;
        float[] weights = new float[0];
        public Mesh sharedMesh { get => mesh; set { mesh = value; weights = new float[value == null ? 0 : value.blendShapeCount]; } }
        public float GetBlendShapeWeight(int index) => index >= 0 && index < weights.Length ? weights[index] : 0;
        public void SetBlendShapeWeight(int index, float value) { if (index >= 0 && index < weights.Length) { weights[index] = value; } }
    }

    public class Mesh : Object
    {
        readonly List<string> shapes = new List<string>();
        public int blendShapeCount => shapes.Count;
        public int GetBlendShapeIndex(string blendShapeName) => shapes.IndexOf(blendShapeName);
        public string GetBlendShapeName(int shapeIndex) => shapes[shapeIndex];

        /// <summary>
        /// Stores only the shape name, ignoring the frame weight and vertex deltas, which Unity
        /// keeps per frame. A repeated name adds no new shape here, as in Unity.
        /// </summary>
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            if (!shapes.Contains(shapeName)) { shapes.Add(shapeName); }
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        string[] layers = { "Base Layer" };
        float[] layerWeights = { 1 };
        internal readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public bool applyRootMotion, keepAnimatorStateOnDisable;
        internal int state;
        internal float lookAtWeight;
        internal Vector3 lookAtPosition;

        /// <summary>The host sets the layers, as Unity reads them from the controller.</summary>
        public void SetLayerNames(params string[] layerNames)
        {
            layers = layerNames;
            layerWeights = layerNames.Select((n, i) => i == 0 ? 1f : 0f).ToArray();
        }

        public static int StringToHash(string name)
        {
            // The hash values need not match Unity's.
            int hash = name.Aggregate(17, (h, ch) => unchecked(h * 31 + ch));
            names[hash] = name;
            return hash;
        }

        internal static string NameOf(int hash) => names.TryGetValue(hash, out string n) ? n : hash.ToString();
        public int layerCount => layers.Length;
        public string GetLayerName(int layerIndex) => layers[layerIndex];
        public int GetLayerIndex(string layerName) => Array.IndexOf(layers, layerName);
        public float GetLayerWeight(int layerIndex) => layerWeights[layerIndex];
        public void SetLayerWeight(int layerIndex, float weight) { if (layerIndex >= 0 && layerIndex < layers.Length) { layerWeights[layerIndex] = Mathf.Clamp(weight, 0, 1); } }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        /// <summary>
        /// Switches state at once, unlike Unity, where the current state stays the source state
        /// until a transition of fixedTransitionDuration ends.
        /// </summary>
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) { state = stateHashName; }
        /// <summary>
        /// layerIndex is ignored, so every layer reports the same state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { fullPathHash = state };
        /// <summary>
        /// Only weight is kept, whereas Unity also applies the body, head, eyes and clamp weights.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { lookAtWeight = weight; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        /// <summary>
        /// Interpolates linearly between keys, whereas Unity evaluates the curve through keyframe
        /// tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) { return 0; }
            if (time <= keys[0].time) { return keys[0].value; }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0) };
        GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1, 0) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys.OrderBy(k => k.time).ToArray();
            this.alphaKeys = alphaKeys.OrderBy(k => k.time).ToArray();
        }

        public Color Evaluate(float time)
        {
            Color c = ColorAt(time);
            c.a = new AnimationCurve(alphaKeys.Select(k => new Keyframe(k.time, k.alpha)).ToArray()).Evaluate(time);
            return c;
        }

        Color ColorAt(float time)
        {
            if (colorKeys.Length == 0) { return Color.white; }
            if (time <= colorKeys[0].time) { return colorKeys[0].color; }
            for (int i = 1; i < colorKeys.Length; i++)
            {
                GradientColorKey a = colorKeys[i - 1], b = colorKeys[i];
                if (time <= b.time) { return Color.Lerp(a.color, b.color, (time - a.time) / (b.time - a.time)); }
            }
            return colorKeys[colorKeys.Length - 1].color;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>The speaker is the console: each sound that starts prints one line.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        internal override void OnWake() { if (playOnAwake && clip != null && enabled) { Play(); } }

        public void Play()
        {
            // isPlaying stays true until Stop, unlike Unity, where it turns false when the clip
            // finishes.
            isPlaying = true;
            Console.WriteLine($"[sound] {name}: {(clip == null ? "(no clip)" : clip.name)}");
        }

        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { Console.WriteLine($"[sound] {name}: {clip.name}"); }
    }
}

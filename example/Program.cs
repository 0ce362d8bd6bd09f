/*
 * Runs the demo from standard input. Main builds the scene once, then passes each line to Run
 * until input ends, a line reads quit, or Host.quitRequested is set. Run splits the line into
 * words and dispatches on the first one to frame steps, input, pointer and click events,
 * reflective method calls or printing. Objects are found by slash-separated path or bare name, and
 * numbers parse with the invariant culture, so a decimal point works in any locale. Bad input
 * prints an error line instead of ending the loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the demo scene and runs the frame loop on commands typed on standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        DemoScene.Build();
        string line;
        while (!Host.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
    }

    /// <summary>
    /// Recurses up the parents, giving paths such as Player/RightArm/Muzzle.
    /// </summary>
    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    /// <summary>
    /// A full path match wins over a bare name, and among equal names the first in Host.Objects is
    /// taken. Background finds one pad's background, while Canvas/CameraPad/Background picks a
    /// specific one.
    /// </summary>
    static GameObject Find(string name) => Host.Objects.FirstOrDefault(g => Path(g) == name) ?? Host.Objects.FirstOrDefault(g => g.name == name)
        ?? throw new ArgumentException("no object " + name);

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; an unknown command or object prints a short error.</summary>
    public static void Run(string line)
    {
        // RemoveEmptyEntries makes repeated spaces harmless, and a blank line does nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) { return; }
        try
        {
            switch (w[0])
            {
                case "step":
                    // step N dt runs N frames of dt seconds each, defaulting to one frame of
                    // Time.fixedDeltaTime. step 50 0.02 advances one second, and the loop stops
                    // early once quit is requested.
                    for (int i = w.Length > 1 ? int.Parse(w[1]) : 1; i > 0 && !Host.quitRequested; i--) { Host.Step(w.Length > 2 ? Number(w[2]) : Time.fixedDeltaTime); }
                    break;
                case "key":
                    // An unknown key name makes Enum.Parse throw ArgumentException, which is
                    // reported below.
                    Host.PressKey(Enum.Parse<KeyCode>(w[1]));
                    break;
                case "axis":
                    // The axis name is every word between the command and the last word, so axis
                    // Mouse ScrollWheel 1 sets Mouse ScrollWheel to 1. With nothing after axis,
                    // the range throws ArgumentOutOfRangeException, an ArgumentException.
                    Host.SetAxis(string.Join(" ", w[1..^1]), Number(w[^1]));
                    break;
                case "pointer":
                    // Form: pointer down|drag|up object x y, where x and y become the pointer's
                    // screen position.
                    Pointer(w[1], Find(w[2]), new PointerEventData { position = new Vector2(Number(w[3]), Number(w[4])) });
                    break;
                case "click":
                    GameObject clicked = Find(w[1]);
                    if (clicked.GetComponent<Button>() is Button button) { button.onClick.Invoke(); }
                    else if (clicked.GetComponent<Toggle>() is Toggle toggle) { toggle.isOn = !toggle.isOn; }
                    else { throw new ArgumentException(w[1] + " is no button or toggle"); }
                    break;
                case "call":
                    // Form: call object method args, with any number of arguments.
                    Call(w[1], w[2], w[3..]);
                    break;
                case "show":
                    // Without a name every object is listed; with one, the remaining words are
                    // joined so a name with spaces works.
                    if (w.Length == 1) { foreach (GameObject g in Host.Objects) { Console.WriteLine($"{Path(g)} {(g.activeInHierarchy ? "active" : "inactive")}"); } }
                    else { Show(Find(string.Join(" ", w[1..]))); }
                    break;
                default:
                    throw new ArgumentException("unknown command " + w[0]);
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // Missing words (IndexOutOfRangeException), bad numbers and unknown names or commands
            // land here. Other exceptions leave Run and end Main.
            Console.WriteLine("error: " + e.Message);
        }
        catch (TargetInvocationException e)
        {
            // Reflection wraps exceptions from invoked methods, so the inner one is printed in
            // full.
            Console.WriteLine("Error: " + e.InnerException);
        }
    }

    /// <summary>
    /// Calls the handler matching kind on every component that has it. An unknown kind or a target
    /// without that handler does nothing.
    /// </summary>
    static void Pointer(string kind, GameObject target, PointerEventData data)
    {
        foreach (Component c in target.GetComponents<Component>())
        {
            if (kind == "down" && c is IPointerDownHandler down) { down.OnPointerDown(data); }
            else if (kind == "drag" && c is IDragHandler drag) { drag.OnDrag(data); }
            else if (kind == "up" && c is IPointerUpHandler up) { up.OnPointerUp(data); }
        }
    }

    // Like SendMessage: every component (or the asset of that name) with a public method of that name taking that many arguments.
    static void Call(string name, string method, string[] args)
    {
        // An asset of that name wins over scene objects. Every target with a public method of that
        // name and argument count is invoked, taking the first such overload. For example, call
        // Player SetLayerWeight 1 0.5 converts 1 to int and 0.5 to float on the player's Animator.
        object[] targets = DemoScene.Assets.TryGetValue(name, out ScriptableObject asset) ? new object[] { asset } : Find(name).GetComponents<Component>();
        bool called = false;
        foreach (object target in targets)
        {
            MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) { continue; }
            called = true;
            // float parameters go through Number; other types go through Convert.ChangeType with
            // the invariant culture.
            object[] values = m.GetParameters().Select((p, i) => p.ParameterType == typeof(float) ? Number(args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            object result = m.Invoke(target, values);
            // Non-void results are printed, with arrays joined by commas.
            if (m.ReturnType != typeof(void)) { Console.WriteLine(result is Array a ? string.Join(", ", a.Cast<object>()) : result); }
        }
        if (!called) { throw new ArgumentException($"no method {method} with {args.Length} arguments on {name}"); }
    }

    static void Show(GameObject g)
    {
        Console.WriteLine($"{Path(g)} {(g.activeInHierarchy ? "active" : "inactive")} position {g.transform.position} rotation {g.transform.rotation.eulerAngles}");
        foreach (Component c in g.GetComponents<Component>())
        {
            switch (c)
            {
                case Renderer renderer:
                    if (renderer is SkinnedMeshRenderer face && face.sharedMesh != null)
                    {
                        Console.WriteLine("  blend shapes: " + string.Join(", ", Enumerable.Range(0, face.sharedMesh.blendShapeCount)
                            .Select(i => $"{face.sharedMesh.GetBlendShapeName(i)}={face.GetBlendShapeWeight(i):F0}")));
                    }
                    Console.WriteLine($"  materials ({(renderer.enabled ? "shown" : "hidden")}): " + string.Join("; ", renderer.sharedMaterials.Select(m => m.ToString())));
                    break;
                case Animator a:
                    Console.WriteLine($"  animator state {Animator.NameOf(a.state)}, root motion {a.applyRootMotion}, look-at {a.lookAtWeight:F2} at {a.lookAtPosition}");
                    Console.WriteLine("  layers: " + string.Join(", ", Enumerable.Range(0, a.layerCount).Select(i => $"{a.GetLayerName(i)}={a.GetLayerWeight(i):F2}")));
                    Console.WriteLine("  parameters: " + string.Join(", ", a.parameters.Select(p => $"{p.Key}={p.Value}")));
                    break;
                case Image image:
                    Console.WriteLine($"  image fill {image.fillAmount:F2} colour {image.color}");
                    break;
                case Rigidbody body:
                    Console.WriteLine($"  velocity {body.velocity}");
                    break;
                case AudioSource audio:
                    Console.WriteLine($"  audio {(audio.clip == null ? "(no clip)" : audio.clip.name)} {(audio.isPlaying ? "playing" : "silent")}");
                    break;
                case Toggle toggle:
                    Console.WriteLine($"  toggle {(toggle.isOn ? "on" : "off")}");
                    break;
            }
        }
    }
}

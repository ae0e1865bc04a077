using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

/// <summary>
/// The start: does the host's part for the game's scripts. Opens the scene named on the command
/// line ("Title Screen" when none), then reads commands from standard input, one a line.
/// </summary>
public static class Program
{
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Main(string[] args)
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.LoadScene(args.Length > 0 ? string.Join(" ", args) : "Title Screen");
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    public static void Run(string[] words)
    {
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "press": Hold(words[1], 1); break;
            case "hold": Hold(words[1], int.Parse(words[2])); break;
            case "stick":
                VirtualDevice.Set(words[1], new Vector2(Number(words[2]), Number(words[3])));
                Frames(int.Parse(words[4]));
                VirtualDevice.Release(words[1]);
                Frames(1);
                break;
            case "wait": Frames(int.Parse(words[1])); break;
            case "hover": Element(words[1]).SendEvent(new MouseOverEvent()); break;
            case "send": Object(words[1]).SendMessage(words[2], words.Length > 3 ? Argument(words[3]) : null); break;
            case "contact":
                Vector3? normal = words.Length > 5 ? new Vector3(Number(words[4]), Number(words[5]), Number(words[6])) : null;
                Engine.Contact(words[1], Object(words[2]), Object(words[3]), normal);
                break;
            case "trigger": Engine.Trigger(words[1], Object(words[2]), Object(words[3])); break;
            case "show": Show(words[1]); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static void Hold(string control, int frames)
    {
        VirtualDevice.Press(control);
        Frames(frames);
        VirtualDevice.Release(control);
        Frames(1);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
    }

    private static float Number(string word) => float.Parse(word, Invariant);

    private static GameObject Object(string name) => Engine.Find(name) ?? throw new ArgumentException("no object " + name);

    private static object Argument(string word) =>
        bool.TryParse(word, out bool flag) ? flag
        : float.TryParse(word, NumberStyles.Float, Invariant, out float number) ? number
        : Object(word);

    // An element of that name in the scene's documents, an enabled one first.
    private static VisualElement Element(string name) =>
        Engine.Objects.Select(o => o.GetComponent<UIDocument>()).Where(d => d != null)
            .Select(d => d.rootVisualElement.Q<VisualElement>(name)).Where(e => e != null)
            .OrderBy(e => e.enabledInHierarchy ? 0 : 1).FirstOrDefault()
        ?? throw new ArgumentException("no element " + name);

    /// <summary>An object's pose and its components' fields; "skybox" shows the sky's material.</summary>
    public static void Show(string name)
    {
        if (name == "skybox")
        {
            Console.WriteLine("skybox " + Format(RenderSettings.skybox));
            return;
        }
        var go = Object(name);
        Console.WriteLine($"{go.name} at {go.transform.position} rotation {go.transform.rotation} active={go.activeInHierarchy}");
        foreach (var component in go.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == go && !(c is Transform)))
        {
            string enabled = component is Behaviour behaviour ? $" enabled={behaviour.enabled}" : "";
            Console.WriteLine($"  {component.GetType().Name}{enabled}");
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.Name.Contains('<') && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        Console.WriteLine($"    {field.Name} = {Format(field.GetValue(component))}");
            if (component is UIDocument document) ShowElements(document.rootVisualElement, "    ");
        }
    }

    // The element on its own line, with its children under it.
    private static void ShowElements(VisualElement e, string indent)
    {
        string text = e is TextElement t ? $" text=\"{t.text}\"" : "";
        string value = e is Slider s ? $" value={Format(s.value)}" : "";
        string position = e.transform.position == Vector3.zero ? "" : $" position={e.transform.position}";
        string focus = e.focusController?.focusedElement == e ? " focused" : "";
        string enabled = e.enabledInHierarchy ? "" : " disabled";
        Console.WriteLine($"{indent}{e.GetType().Name} {e.name}{text}{value}{position} opacity={Format(e.style.opacity.value)}{focus}{enabled}");
        foreach (var child in e.Children()) ShowElements(child, indent + "  ");
    }

    private static string Format(object value) => value switch
    {
        null => "null",
        Material m => $"{m.name} offset={m.mainTextureOffset} _Rotation={Format(m.GetFloat("_Rotation"))}",
        UnityEngine.Object o => o.name,
        VisualElement e => e.name ?? e.GetType().Name,
        float f => f.ToString("0.###", Invariant),
        string s => "\"" + s + "\"",
        ICollection items => "[" + string.Join(", ", items.Cast<object>().Select(Format)) + "]",
        _ => Convert.ToString(value, Invariant),
    };
}

using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game for each test, with the example's scenes, driven as the example
/// drives it: typed commands, controls and frames.
/// </summary>
public abstract class Game
{
    protected Game()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        File.Delete(PlayerPrefs.FilePath);
        Engine.Reset();
        Engine.SceneBuilder = Scenes.Build;
    }

    protected static void Open(string scene) => Engine.LoadScene(scene);

    /// <summary>A new start on that scene, so no earlier screen still listens to the keys.</summary>
    protected static void Restart(string scene)
    {
        Engine.Reset();
        Open(scene);
    }

    /// <summary>A level reached from the title, after its opening fade, the player on the floor.</summary>
    protected static void Level()
    {
        Settings.Init();
        Open("Tutorial Level");
        Frames(110);
        Do("contact stay Player Floor");
        Frames(1);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Run(command.Split(' '));
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    protected static void Hold(string control, float x, float y, int frames)
    {
        VirtualDevice.Set(control, new Vector2(x, y));
        Frames(frames);
    }

    protected static GameObject Find(string name) => Engine.Find(name);
    protected static T Get<T>(string name) => Find(name).GetComponent<T>();
    protected static Rigidbody Body => Get<Rigidbody>("Player");
    protected static PlayerController Player => Get<PlayerController>("Player");

    protected static VisualElement Element(string document, string name) =>
        Get<UIDocument>(document).rootVisualElement.Q<VisualElement>(name);

    protected static VisualElement Root(string document) => Get<UIDocument>(document).rootVisualElement;
    protected static Focusable Focused =>
        UnityEngine.Object.FindFirstObjectByType<UIDocument>().rootVisualElement.focusController.focusedElement;

    protected static int Count(string prefix) => Engine.Output.Count(l => l.StartsWith(prefix));
}

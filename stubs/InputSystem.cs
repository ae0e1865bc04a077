// Stand-in of the Unity engine's Input System, not the package itself: actions bound to controls
// by path, and one plain device (VirtualDevice) through which the host presses, releases and sets
// controls. Enabled button actions are polled once a frame and fire performed when pressed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public class InputAction
    {
        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
        }

        /// <summary>The parts (up, down, left, right) of a 2-D vector made of four buttons.</summary>
        public struct CompositeSyntax
        {
            private readonly Dictionary<string, string> parts;
            internal CompositeSyntax(Dictionary<string, string> parts) { this.parts = parts; }

            public CompositeSyntax With(string name, string binding)
            {
                parts[name.ToLowerInvariant()] = binding;
                return this;
            }
        }

        private readonly List<string> bindings = new List<string>();
        private readonly List<Dictionary<string, string>> composites = new List<Dictionary<string, string>>();
        private bool wasPressed;

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.name = name;
            this.type = type;
            if (binding != null) bindings.Add(binding);
        }

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var parts = new Dictionary<string, string>();
            composites.Add(parts);
            return new CompositeSyntax(parts);
        }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            // A control already held when the action is enabled does not perform it.
            wasPressed = IsPressed();
            VirtualDevice.enabledActions.Add(this);
        }

        public void Disable()
        {
            enabled = false;
            VirtualDevice.enabledActions.Remove(this);
        }

        /// <summary>Vector2 or float; a disabled action reads zero.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            Vector2 value = enabled ? Value() : Vector2.zero;
            if (typeof(TValue) == typeof(float)) return (TValue)(object)value.x;
            return (TValue)(object)value;
        }

        public bool IsPressed() => enabled && Value().magnitude >= 0.5f;

        internal void Poll()
        {
            bool pressed = IsPressed();
            bool performs = pressed && !wasPressed && type != InputActionType.Value;
            wasPressed = pressed;
            if (performs) performed?.Invoke(new CallbackContext { action = this });
        }

        // The most actuated of the bindings, as the Input System resolves several controls.
        private Vector2 Value() =>
            bindings.Select(VirtualDevice.Read).Concat(composites.Select(Composite))
                .OrderByDescending(v => v.magnitude).FirstOrDefault();

        private static Vector2 Composite(Dictionary<string, string> parts)
        {
            float Part(string name) => parts.TryGetValue(name, out string path) ? VirtualDevice.Read(path).x : 0f;
            var value = new Vector2(Part("right") - Part("left"), Part("up") - Part("down"));
            float magnitude = value.magnitude;
            return magnitude > 0f ? value * (1f / magnitude) : value;
        }
    }

    /// <summary>
    /// The host's keyboard, mouse and gamepad in one. A control is named by its binding path or by
    /// the last part of it: "&lt;Keyboard&gt;/space" or "space", "leftStick", "delta".
    /// </summary>
    public static class VirtualDevice
    {
        private static readonly Dictionary<string, Vector2> controls = new Dictionary<string, Vector2>();
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        public static void Press(string control) => controls[Name(control)] = new Vector2(1f, 0f);
        public static void Release(string control) => controls.Remove(Name(control));
        public static void Set(string control, Vector2 value) => controls[Name(control)] = value;

        internal static Vector2 Read(string path) => controls.TryGetValue(Name(path), out Vector2 value) ? value : Vector2.zero;

        private static string Name(string path) => path.Substring(path.LastIndexOf('/') + 1);

        internal static void Update()
        {
            foreach (var action in enabledActions.ToList())
                if (action.enabled) action.Poll();
        }

        internal static void Reset()
        {
            controls.Clear();
            foreach (var action in enabledActions.ToList()) action.Disable();
        }
    }
}

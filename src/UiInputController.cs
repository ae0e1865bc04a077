using UnityEngine.InputSystem;

/// <summary>
/// The menus' input actions in two maps: UI for a screen and the pause key, UI2 for the panels
/// opened over it. Every action starts disabled; each screen enables the ones it listens to.
/// </summary>
public class UiInputController
{
    public class UIActions
    {
        public readonly InputAction Up = new InputAction("Up", InputActionType.Button, "<Keyboard>/upArrow");
        public readonly InputAction Down = new InputAction("Down", InputActionType.Button, "<Keyboard>/downArrow");
        public readonly InputAction Submit = new InputAction("Submit", InputActionType.Button, "<Keyboard>/enter");
        public readonly InputAction Pause = new InputAction("Pause", InputActionType.Button, "<Keyboard>/escape");
        public readonly InputAction Scroll = new InputAction("Scroll", InputActionType.Value, "<Mouse>/scroll");
    }

    public class UI2Actions
    {
        public readonly InputAction Up = new InputAction("Up", InputActionType.Button, "<Keyboard>/upArrow");
        public readonly InputAction Down = new InputAction("Down", InputActionType.Button, "<Keyboard>/downArrow");
        public readonly InputAction Submit = new InputAction("Submit", InputActionType.Button, "<Keyboard>/enter");
        public readonly InputAction Left = new InputAction("Left", InputActionType.Button, "<Keyboard>/leftArrow");
        public readonly InputAction Right = new InputAction("Right", InputActionType.Button, "<Keyboard>/rightArrow");
    }

    public readonly UIActions UI = new UIActions();
    public readonly UI2Actions UI2 = new UI2Actions();
}

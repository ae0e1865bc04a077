using UnityEngine.InputSystem;

/// <summary>
/// The player's input actions: Core for moving, looking, jumping, flying down and changing
/// dimension, Interact for using. Every action starts disabled.
/// </summary>
public class PlayerInputController
{
    public class CoreActions
    {
        public readonly InputAction Move = new InputAction("Move", InputActionType.Value, "<Gamepad>/leftStick");
        public readonly InputAction Look = new InputAction("Look", InputActionType.Value, "<Mouse>/delta");
        public readonly InputAction Jump = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
        public readonly InputAction ChangeDimension = new InputAction("ChangeDimension", InputActionType.Button, "<Keyboard>/q");
        public readonly InputAction Down = new InputAction("Down", InputActionType.Button, "<Keyboard>/leftCtrl");

        public CoreActions()
        {
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }
    }

    public class InteractActions
    {
        public readonly InputAction Use = new InputAction("Use", InputActionType.Button, "<Keyboard>/e");
    }

    public readonly CoreActions Core = new CoreActions();
    public readonly InteractActions Interact = new InteractActions();

    public void Enable()
    {
        foreach (InputAction action in All())
            action.Enable();
    }

    public void Disable()
    {
        foreach (InputAction action in All())
            action.Disable();
    }

    private InputAction[] All()
    {
        return new[] { Core.Move, Core.Look, Core.Jump, Core.ChangeDimension, Core.Down, Interact.Use };
    }
}

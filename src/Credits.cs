/*
 * Scrolls the credits text upward and offers a single Back button that returns to the title scene.
 * Awake looks up the elements, enables the Up, Down and Submit actions at once and queues one
 * translate action on the text parent. Update then advances that action with scaled time.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

using Action = Actions.Action;

public class Credits : MonoBehaviour
{
    public readonly ActionList actions = new(1f, false);

    public VisualElement root;
    public VisualElement text;
    public Button back;

    public UiInputController inputController;

    [SerializeField]
    private UiSoundController soundController;

    void Awake()
    {
        UIDocument document = GetComponent<UIDocument>();
        root = document.rootVisualElement;

        text = root.Q<VisualElement>("TextParent");
        back = root.Q<Button>("BackToMain");

        inputController = new UiInputController();

        back.clicked += OnBackClicked;
        back.RegisterCallback<FocusEvent>(OnButtonFocused);
        back.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        inputController.UI.Up.Enable();
        inputController.UI.Up.performed += Highlight;
        inputController.UI.Down.Enable();
        inputController.UI.Down.performed += Highlight;
        inputController.UI.Submit.Enable();
        inputController.UI.Submit.performed += Select;

        // This is queued once in Awake, so the scroll starts with the scene; in UI Toolkit a
        // negative y offset moves the text up the screen.
        actions.Add(new Actions.UIActionTranslate(text, new Vector3(0f, -10000f, 0f), 30f, 1f, Action.InterpolationMode.linear));
    }

    void Update()
    {
        // Scaled time ties the scroll speed to Time.timeScale.
        actions.Update(Time.deltaTime);
    }

    private void OnValidate()
    {
        soundController = FindFirstObjectByType<UiSoundController>();
    }

    private void Highlight(InputAction.CallbackContext callbackContext)
    {
        // Only one button exists, so Up and Down both just move focus onto it when it is not
        // already focused.
        if (root.focusController.focusedElement != back)
        {
            back.Focus();
        }
    }

    private void Select(InputAction.CallbackContext callbackContext)
    {
        if (root.focusController.focusedElement == back)
        {
            // Submit is routed through the button so that it ends in OnBackClicked, just like a
            // mouse click.
            back.SendEvent(new NavigationSubmitEvent { target = back });
        }
    }

    private void OnBackClicked()
    {
        // The actions are disabled before the scene load so these callbacks stop firing once the
        // title scene replaces this one.
        inputController.UI.Up.Disable();
        inputController.UI.Down.Disable();
        inputController.UI.Submit.Disable();
        soundController.PlayAnyClickSound();
        SceneManager.LoadScene("Title Screen");
    }

    // Play the hover sound while using a keyboard or gamepad
    private void OnButtonFocused(FocusEvent eventData)
    {
        soundController.PlayHoverSound();
    }

    // Play the hover sound with a mouse
    private void OnButtonHovered(MouseOverEvent eventData)
    {
        soundController.PlayHoverSound();
    }
}

/*
 * Shows an end screen whose header and two buttons fade in one after another, after which the
 * player can return to the title scene or quit. Awake finds the elements and hooks click, focus
 * and hover callbacks. It then enables the Up, Down and Submit actions, sets all three elements
 * transparent and queues a fade for each. Update advances those fades with scaled time, while the
 * navigation handlers move focus between the two buttons and submit the focused one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

using Action = Actions.Action;

public class End : MonoBehaviour
{
    private ActionList actions = new(1f, false);

    public VisualElement root;

    public Label text;
    public Button mainMenu;
    public Button quit;

    [SerializeField]
    private UiInputController inputController;

    /// <summary>
    /// Each of the three fades has its own delay, duration and easing, and each delay is passed as
    /// the fourth argument of its UIActionAlpha in Awake.
    /// </summary>
    [SerializeField]
    private float textDelay = 0f;
    [SerializeField]
    private float textDuration = 1f;
    [SerializeField]
    private Action.InterpolationMode textMode = Action.InterpolationMode.linear;

    [SerializeField]
    private float menuDelay = 2f;
    [SerializeField]
    private float menuDuration = 1f;
    [SerializeField]
    private Action.InterpolationMode menuMode = Action.InterpolationMode.linear;

    [SerializeField]
    private float quitDelay = 2.5f;
    [SerializeField]
    private float quitDuration = 1f;
    [SerializeField]
    private Action.InterpolationMode quitMode = Action.InterpolationMode.linear;

    [SerializeField]
    private UiSoundController soundController;

    void Awake()
    {
        UIDocument document = GetComponent<UIDocument>();
        root = document.rootVisualElement;

        inputController = new UiInputController();

        text = root.Q<Label>("Header");
        mainMenu = root.Q<Button>("MainMenu");
        quit = root.Q<Button>("Quit");

        mainMenu.clicked += OnMainMenuClicked;
        mainMenu.RegisterCallback<FocusEvent>(OnButtonFocused);
        mainMenu.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        quit.clicked += OnQuitClicked;
        quit.RegisterCallback<FocusEvent>(OnButtonFocused);
        quit.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        inputController.UI.Up.Enable();
        inputController.UI.Up.performed += Up;
        inputController.UI.Down.Enable();
        inputController.UI.Down.performed += Down;
        inputController.UI.Submit.Enable();
        inputController.UI.Submit.performed += Select;

        // The cursor is unlocked and shown so the buttons can be clicked with the mouse.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Opacity is zeroed before the fades are queued so that no element appears before its fade
        // begins.
        text.style.opacity = 0f;
        mainMenu.style.opacity = 0f;
        quit.style.opacity = 0f;

        // All three fades are queued together, so the staggering comes only from the delay
        // arguments: by default 0, 2 and 2.5, each with a duration of 1.
        actions.Add(new Actions.UIActionAlpha(text, 1f, textDuration, textDelay, textMode));
        actions.Add(new Actions.UIActionAlpha(mainMenu, 1f, menuDuration, menuDelay, menuMode));
        actions.Add(new Actions.UIActionAlpha(quit, 1f, quitDuration, quitDelay, quitMode));
    }

    // Update is called once per frame
    void Update()
    {
        actions.Update(Time.deltaTime);
    }

    private void OnValidate()
    {
        soundController = FindFirstObjectByType<UiSoundController>();
    }

    private void Up(UnityEngine.InputSystem.InputAction.CallbackContext callbackContext)
    {
        // Up and Down alternate focus between the two buttons; when neither has focus, Up picks
        // Quit and Down picks Main Menu.
        if (root.focusController.focusedElement == quit)
        {
            mainMenu.Focus();
        }
        else
        {
            quit.Focus();
        }
    }

    private void Down(UnityEngine.InputSystem.InputAction.CallbackContext callbackContext)
    {
        if (root.focusController?.focusedElement == mainMenu)
        {
            quit.Focus();
        }
        else
        {
            mainMenu.Focus();
        }
    }

    private void Select(UnityEngine.InputSystem.InputAction.CallbackContext callbackContext)
    {
        Focusable focusedElement = root.focusController.focusedElement;
        if (focusedElement == mainMenu)
        {
            // Submitting through the button reuses its clicked handler for keyboard and gamepad
            // input.
            mainMenu.SendEvent(new NavigationSubmitEvent { target = mainMenu });
        }
        else if (focusedElement == quit)
        {
            quit.SendEvent(new NavigationSubmitEvent { target = quit });
        }
    }

    private void OnMainMenuClicked()
    {
        // The actions are disabled before the scene load so they stop calling into this screen
        // after it is replaced.
        inputController.UI.Up.Disable();
        inputController.UI.Down.Disable();
        inputController.UI.Submit.Disable();
        soundController.PlayAnyClickSound();
        SceneManager.LoadScene("Title Screen");
    }

    private void OnQuitClicked()
    {
        Application.Quit();
        soundController.PlayAnyClickSound();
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

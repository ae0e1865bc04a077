using Actions;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

/// <summary>
/// Pause menu of a level: Escape stops time and fades the menu in, and again resumes. How to Play
/// and Quit open their panels in its place; those hand control back through TogglePause.
/// </summary>
public class Pause : MonoBehaviour
{
    public float fadeInDuration = 1;
    public Action.InterpolationMode fadeInMode = Action.InterpolationMode.easeIn_easeOut;
    public float fadeOutDuration = 1;
    public Action.InterpolationMode fadeOutMode = Action.InterpolationMode.easeIn_easeOut;
    private readonly ActionList actions = new(1, false);
    private VisualElement root;

    public Button resume;
    public Button howToPlay;
    public Button quit;

    [SerializeField]
    private UIDocument doc;
    [SerializeField]
    private HowToPlay htpRef;
    [SerializeField]
    private ConfirmationDestruction cd;
    [SerializeField]
    private UiSoundController soundController;
    private UiInputController inputController;

    private bool paused;
    private bool menuShown;

    private void Awake()
    {
        root = doc.rootVisualElement;
        root.style.opacity = 0;
        inputController = new UiInputController();

        resume = root.Q<Button>("ResumeButton");
        howToPlay = root.Q<Button>("HowToPlayButton");
        quit = root.Q<Button>("QuitButton");

        resume.clicked += TogglePause;
        resume.RegisterCallback<FocusEvent>(OnButtonFocused);
        resume.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        howToPlay.clicked += OnHowToPlayClicked;
        howToPlay.RegisterCallback<FocusEvent>(OnButtonFocused);
        howToPlay.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        quit.clicked += OnQuitClicked;
        quit.RegisterCallback<FocusEvent>(OnButtonFocused);
        quit.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        // Attached once; showing and hiding the menu only enables and disables the actions.
        inputController.UI.Pause.performed += OnPausePressed;
        inputController.UI2.Up.performed += Up;
        inputController.UI2.Down.performed += Down;
        inputController.UI2.Submit.performed += Select;
        root.SetEnabled(false);
    }

    private void OnEnable()
    {
        inputController.UI.Pause.Enable();
    }

    private void OnDisable()
    {
        inputController.UI.Pause.Disable();
        DisableInputs();
    }

    void Update()
    {
        // Unscaled time, since the menu fades while Time.timeScale is zero.
        actions.Update(Time.unscaledDeltaTime);
    }

    private void OnValidate()
    {
        doc = GetComponent<UIDocument>();
        htpRef = FindFirstObjectByType<HowToPlay>();
        cd = FindFirstObjectByType<ConfirmationDestruction>();
        soundController = FindFirstObjectByType<UiSoundController>();
    }

    /// <summary>
    /// Pauses, or resumes while the menu is up. Called while a panel opened from the menu is up, it
    /// brings the menu back and time stays stopped.
    /// </summary>
    public void TogglePause()
    {
        if (paused && menuShown)
        {
            paused = false;
            Time.timeScale = 1;
            HideMenu();
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            soundController.PlayResumeSound();
            return;
        }

        if (!paused)
        {
            paused = true;
            Time.timeScale = 0;
            soundController.PlayPauseSound();
        }

        ShowMenu();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void OnPausePressed(InputAction.CallbackContext _)
    {
        // Escape is left alone while a panel is open in the menu's place.
        if (paused && !menuShown)
            return;

        TogglePause();
    }

    private void ShowMenu()
    {
        menuShown = true;
        inputController.UI2.Up.Enable();
        inputController.UI2.Down.Enable();
        inputController.UI2.Submit.Enable();

        actions.Add(new UIActionAlpha(root, 1, fadeInDuration, 0, fadeInMode));
        root.SetEnabled(true);
        doc.sortingOrder = 1;
    }

    private void HideMenu()
    {
        menuShown = false;
        DisableInputs();

        actions.Add(new UIActionAlpha(root, 0, fadeOutDuration, 0, fadeOutMode));
        root.SetEnabled(false);
        doc.sortingOrder = 0;
    }

    private void DisableInputs()
    {
        inputController.UI2.Up.Disable();
        inputController.UI2.Down.Disable();
        inputController.UI2.Submit.Disable();
    }

    /// <summary>
    /// Focus order wraps: resume, how to play, quit; with nothing focused Up starts at quit and Down
    /// at resume.
    /// </summary>
    private void Up(InputAction.CallbackContext _)
    {
        var current = root.focusController.focusedElement;
        if (current == quit)
            howToPlay.Focus();
        else if (current == howToPlay)
            resume.Focus();
        else
            quit.Focus();
    }

    private void Down(InputAction.CallbackContext _)
    {
        var current = root.focusController.focusedElement;
        if (current == resume)
            howToPlay.Focus();
        else if (current == howToPlay)
            quit.Focus();
        else
            resume.Focus();
    }

    private void Select(InputAction.CallbackContext _)
    {
        var current = root.focusController.focusedElement;
        if (current == resume || current == howToPlay || current == quit)
            ((Button)current).SendEvent(new NavigationSubmitEvent { target = (Button)current });
    }

    private void OnHowToPlayClicked()
    {
        HideMenu();
        htpRef.Show();
        soundController.PlayAnyClickSound();
    }

    private void OnQuitClicked()
    {
        HideMenu();
        cd.Show();
        soundController.PlayExitSound();
    }

    private void OnButtonFocused(FocusEvent _)
    {
        soundController.PlayHoverSound();
    }

    private void OnButtonHovered(MouseOverEvent _)
    {
        soundController.PlayHoverSound();
    }
}

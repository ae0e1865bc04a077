using Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

/// <summary>
/// Title screen controller: wires six buttons to scene loads or overlay panels, drives
/// keyboard/gamepad focus cycling, and fades the root in and out through an action list.
/// </summary>
public class Title : MonoBehaviour
{
    // The root visual element
    public VisualElement root;

    // The UI buttons
    public Button play;
    public Button levelSelect;
    public Button howToPlay;
    public Button settings;
    public Button credits;
    public Button exit;

    // Our input assets
    [SerializeField]
    private UiInputController inputController;

    [SerializeField]
    private HowToPlay htpRef;

    [SerializeField]
    private GameSettings gameSettings;

    [SerializeField]
    private ConfirmationDestruction cd;

    [SerializeField]
    private AudioSource bgmSource;
    
    [SerializeField]
    private UiSoundController soundController;

    /// <summary>
    /// Fades queued here only advance from Update, so the component must stay active for a fade to
    /// finish.
    /// </summary>
    private readonly ActionList actions = new ActionList(1, false);
    public float fadeInDuration = 1;
    public Action.InterpolationMode fadeInMode = Action.InterpolationMode.easeIn_easeOut;

    public float fadeOutDuration = 1;
    public Action.InterpolationMode fadeOutMode = Action.InterpolationMode.easeIn_easeOut;

    private void Awake()
    {
        // Get our visual element from the UI document
        root = GetComponent<UIDocument>().rootVisualElement;

        // Create our UI input controller
        inputController = new UiInputController();

        // Hooking up our UI Elements button to a method
        play = root.Q<Button>("play");
        levelSelect = root.Q<Button>("level-select");
        howToPlay = root.Q<Button>("how-to-play");
        settings = root.Q<Button>("settings");
        credits = root.Q<Button>("credits");
        exit = root.Q<Button>("exit");

        play.clicked += OnPlayClicked;
        play.RegisterCallback<FocusEvent>(OnButtonFocused);
        play.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        levelSelect.clicked += OnLevelSelectClicked;
        levelSelect.RegisterCallback<FocusEvent>(OnButtonFocused);
        levelSelect.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        howToPlay.clicked += OnHowToPlayClicked;
        howToPlay.RegisterCallback<FocusEvent>(OnButtonFocused);
        howToPlay.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        settings.clicked += OnSettingsClicked;
        settings.RegisterCallback<FocusEvent>(OnButtonFocused);
        settings.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        credits.clicked += OnCreditsClicked;
        credits.RegisterCallback<FocusEvent>(OnButtonFocused);
        credits.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        exit.clicked += OnExitClicked;
        exit.RegisterCallback<FocusEvent>(OnButtonFocused);
        exit.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        // These subscriptions are also made in EnableMenu; calling EnableMenu without DisableMenu
        // first adds a second handler, so Up, Down and Submit would fire twice.
        inputController.UI.Up.Enable();
        inputController.UI.Up.performed += Up;

        inputController.UI.Down.Enable();
        inputController.UI.Down.performed += Down;

        inputController.UI.Submit.Enable();
        inputController.UI.Submit.performed += Select;

        // Freeing mouse
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void Update()
    {
        // Update our action list w/ delta time
        actions.Update(Time.deltaTime);

        // Volume is reapplied every frame so changes made in the settings overlay take effect
        // while the title stays loaded.
        bgmSource.volume = Settings.BgmNormVolume;
    }

    /// <summary>
    /// Runs in the editor, filling serialized references automatically; FindFirstObjectByType picks
    /// the first UiSoundController found, so only one should exist in the scene.
    /// </summary>
    private void OnValidate()
    {
        bgmSource = GetComponent<AudioSource>();
        soundController = FindFirstObjectByType<UiSoundController>();
    }

    /// <summary>
    /// Called by overlay panels when they close, restoring input, cursor and visibility.
    /// </summary>
    public void EnableMenu()
    {
        inputController.UI.Up.Enable();
        inputController.UI.Up.performed += Up;

        inputController.UI.Down.Enable();
        inputController.UI.Down.performed += Down;

        inputController.UI.Submit.Enable();
        inputController.UI.Submit.performed += Select;

        // Freeing mouse
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Enable our title screen
        root.SetEnabled(true);

        // Fades the root to alpha 1 over fadeInDuration; it starts from whatever alpha the last
        // fade-out left.
        var fadeIn = new UIActionAlpha(root, 1, fadeInDuration, 0, fadeInMode);
        actions.Add(fadeIn);
    }

    private void DisableMenu()
    {
        // The fade is queued before the root is disabled, but it still runs because Update keeps
        // stepping the action list.
        var fadeOut = new UIActionAlpha(root, 0, fadeOutDuration, 0, fadeOutMode);
        actions.Add(fadeOut);

        // Disable our input
        inputController.UI.Up.Disable();
        // Handlers are removed as well as actions disabled, keeping subscriptions balanced with
        // EnableMenu.
        inputController.UI.Up.performed -= Up;
        inputController.UI.Down.Disable();
        inputController.UI.Down.performed -= Down;
        inputController.UI.Submit.Disable();
        inputController.UI.Submit.performed -= Select;

        // Disable our title screen
        root.SetEnabled(false);
    }

    // Use this to move up through our menu
    internal void Up(InputAction.CallbackContext callbackContext)
    {
        // Focus order wraps: play goes up to exit, and anything not matched, including exit or no
        // focus, goes to credits.
        var current = root.focusController.focusedElement;

        // Check if we're selecting the play button
        if (current == play)
        {
            exit.Focus();

            Debug.Log("Exit");
        }
        // Check if we're selecting the level select button
        else if (current == levelSelect)
        {
            play.Focus();

            Debug.Log("Play");
        }
        // Check if we're selecting the how to play button
        else if (current == howToPlay)
        {
            levelSelect.Focus();

            Debug.Log("LevelSelect");
        }
        // Check if we're selecting the settings button
        else if (current == settings)
        {
            howToPlay.Focus();

            Debug.Log("HowToPlay");
        }
        else if (current == credits)
        {
            settings.Focus();

            Debug.Log("Settings");
        }
        else
        {
            credits.Focus();

            Debug.Log("Credits");
        }
    }

    // Use this to move down through our menu
    internal void Down(InputAction.CallbackContext callbackContext)
    {
        // Mirror of Up: credits goes to exit, and exit or any unmatched focus wraps back to play.
        var current = root.focusController.focusedElement;

        Debug.Log("Stinky");

        // Check if we're selecting the play button
        if (current == play)
        {
            levelSelect.Focus();

            Debug.Log("LevelSelect");
        }
        // Check if we're selecting the level select button
        else if (current == levelSelect)
        {
            howToPlay.Focus();

            Debug.Log("HowToPlay");
        }
        // Check if we're selecting the how to play button
        else if (current == howToPlay)
        {
            settings.Focus();

            Debug.Log("Settings");
        }
        // Check if we're selecting the settings button
        else if (current == settings)
        {
            credits.Focus();

            Debug.Log("Credits");
        }
        // Check if we're selecting the credits button
        else if (current == credits)
        {
            exit.Focus();

            Debug.Log("Exit");
        }
        else
        {
            play.Focus();

            Debug.Log("Play");
        }
    }

    /// <summary>
    /// Submit is turned into a NavigationSubmitEvent on the focused button so it triggers the same
    /// clicked handler as a mouse click; with no button focused nothing happens.
    /// </summary>
    private void Select(InputAction.CallbackContext callbackContext)
    {
        var current = root.focusController.focusedElement;

        // Check if we're selecting the play button
        if (current == play)
        {
            play.SendEvent(new NavigationSubmitEvent { target = play });
            return;
        }
        // Check if we're selecting the level select button
        else if (current == levelSelect)
        {
            levelSelect.SendEvent(new NavigationSubmitEvent { target = levelSelect });
            return;
        }
        // Check if we're selecting the how to play button
        else if (current == howToPlay)
        {
            howToPlay.SendEvent(new NavigationSubmitEvent { target = howToPlay });
            return;
        }
        // Check if we're selecting the credits button
        else if (current == credits)
        {
            credits.SendEvent(new NavigationSubmitEvent { target = credits });
            return;
        }
        // Check if we're selecting the exit button
        else if (current == exit)
        {
            exit.SendEvent(new NavigationSubmitEvent { target = exit });
            return;
        }
        // check for settings button
        else if (current == settings)
        {
            settings.SendEvent(new NavigationSubmitEvent { target = settings });
        }
    }

    // Called when our play button is pressed
    private void OnPlayClicked()
    {
        // Disable all title methods
        DisableMenu();

        // The click sound is played after DisableMenu, right before LoadScene; whether it is heard
        // depends on the sound controller outliving the scene change.
        soundController.PlayAnyClickSound();

        // Load the tutorial level
        SceneManager.LoadScene("Tutorial Level");
    }

    // Called when our level select button is pressed
    private void OnLevelSelectClicked()
    {
        // Disable all title methods
        DisableMenu();

        soundController.PlayAnyClickSound();

        // Load our Level Select screen
        SceneManager.LoadScene("Level Select");
    }

    private void OnHowToPlayClicked()
    {
        // Disable all title methods
        DisableMenu();

        htpRef.Show();

        soundController.PlayAnyClickSound();

        // Drops this document's sorting order so the overlay panel opened above draws in front of
        // the title.
        GetComponent<UIDocument>().sortingOrder = 0;
    }

    // Called when our credits button is pressed
    private void OnCreditsClicked()
    {
        // Disable all title methods
        DisableMenu();

        soundController.PlayAnyClickSound();

        // Load our Credits scene
        SceneManager.LoadScene("Credits");
    }

    //Called when our settings button is clicked
    private void OnSettingsClicked()
    {
        DisableMenu();

        gameSettings.Show();

        soundController.PlayAnyClickSound();

        GetComponent<UIDocument>().sortingOrder = 0;
    }

    //Called when our exit button is clicked
    private void OnExitClicked()
    {
        DisableMenu();

        cd.Show();

        soundController.PlayAnyClickSound();

        GetComponent<UIDocument>().sortingOrder = 0;
    }

    #region Sound Methods

    /// <summary>
    /// Both focus and mouse-over play the hover sound, so arrow navigation and pointer movement
    /// give the same feedback.
    /// </summary>
    private void OnButtonFocused(FocusEvent evt) {
        soundController.PlayHoverSound();
    }

    private void OnButtonHovered(MouseOverEvent evt) {
        soundController.PlayHoverSound();
    }

    #endregion
}

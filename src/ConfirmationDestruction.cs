/*
 * Runs a yes/no confirmation dialog layered over a host menu document, which is either a pause
 * menu or the title screen. Awake wires the two buttons and the Up, Down and Submit input actions,
 * but it leaves the dialog transparent and disabled. Show fades the dialog in and enables those
 * actions. Hide reverses that and hands the top sorting order back to the host. Yes returns to the
 * title scene when the host is a pause menu and quits the application otherwise, while No hides
 * the dialog and reactivates the host. Fades are queued on an ActionList that Update advances with
 * unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

using Action = Actions.Action;

public class ConfirmationDestruction : MonoBehaviour
{
    /// <summary>
    /// Holds the fade actions queued by Show and Hide until Update has played them out.
    /// </summary>
    readonly ActionList actions = new(1f, false);

    public Button yesButton;
    public Button noButton;

    [SerializeField]
    private UIDocument doc;

    /// <summary>
    /// OnValidate fills this with a scene document that carries a Pause or Title component, and
    /// both click handlers branch on which of the two it has.
    /// </summary>
    [SerializeField]
    private UIDocument hostDoc;

    public UiInputController inputController;

    public float fadeInDuration = 1f;
    public Action.InterpolationMode fadeInMode = Action.InterpolationMode.easeIn_easeOut;

    public float fadeOutDuration = 1f;
    public Action.InterpolationMode fadeOutMode = Action.InterpolationMode.easeIn_easeOut;

    [SerializeField]
    private UiSoundController soundController;

    private VisualElement root;

    void Awake()
    {
        root = doc.rootVisualElement;
        // The dialog starts fully transparent, and with SetEnabled(false) at the end of Awake it
        // stays hidden and unclickable until Show runs.
        root.style.opacity = 0;

        inputController = new UiInputController();

        yesButton = root.Q<Button>("YesButton");
        noButton = root.Q<Button>("NoButton");

        yesButton.clicked += OnYesButtonClicked;
        yesButton.RegisterCallback<FocusEvent>(OnButtonFocused);
        yesButton.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        noButton.clicked += OnNoButtonClicked;
        noButton.RegisterCallback<FocusEvent>(OnButtonFocused);
        noButton.RegisterCallback<MouseOverEvent>(OnButtonHovered);

        // These actions are subscribed here but enabled only in Show and disabled again in Hide,
        // so navigation input reaches the dialog only while it is open.
        inputController.UI2.Up.performed += Up;
        inputController.UI2.Down.performed += Down;
        inputController.UI2.Submit.performed += Select;

        root.SetEnabled(false);
    }

    void Update()
    {
        // Unscaled time keeps the fades advancing even when Time.timeScale is 0.
        actions.Update(Time.unscaledDeltaTime);
    }

    private void OnValidate()
    {
        UIDocument[] uiDocuments = GameObject.FindObjectsByType<UIDocument>(FindObjectsSortMode.None);
        foreach (UIDocument document in uiDocuments)
        {
            // FindObjectsSortMode.None gives no fixed order, so if several documents qualify, the
            // host is whichever one the loop meets first.
            if (document.TryGetComponent(out Pause _))
            {
                hostDoc = document;
                break;
            }
            else if (document.TryGetComponent(out Title _))
            {
                hostDoc = document;
                break;
            }
        }
        doc = GetComponent<UIDocument>();

        soundController = FindFirstObjectByType<UiSoundController>();
    }

    public void Show()
    {
        EnableInputs();
        actions.Add(new Actions.UIActionAlpha(root, 1f, fadeInDuration, 0f, fadeInMode));
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        root.SetEnabled(true);
        // Sorting order 1 draws this document above the host, and Hide drops it back to 0 while
        // giving 1 to the host.
        doc.sortingOrder = 1;
    }

    public void Hide()
    {
        DisableInputs();
        actions.Add(new Actions.UIActionAlpha(root, 0f, fadeOutDuration, 0f, fadeOutMode));
        root.SetEnabled(false);
        doc.sortingOrder = 0;
        hostDoc.sortingOrder = 1;
    }

    private void EnableInputs()
    {
        inputController.UI2.Up.Enable();
        inputController.UI2.Down.Enable();
        inputController.UI2.Submit.Enable();
    }

    private void DisableInputs()
    {
        inputController.UI2.Up.Disable();
        inputController.UI2.Down.Disable();
        inputController.UI2.Submit.Disable();
    }

    private void Up(UnityEngine.InputSystem.InputAction.CallbackContext callbackContext)
    {
        // Toggles focus between the two buttons; when neither button has focus, Up lands on No and
        // Down lands on Yes.
        if (root.focusController.focusedElement == noButton)
        {
            yesButton.Focus();
        }
        else
        {
            noButton.Focus();
        }
    }

    private void Down(UnityEngine.InputSystem.InputAction.CallbackContext callbackContext)
    {
        if (root.focusController.focusedElement == yesButton)
        {
            noButton.Focus();
        }
        else
        {
            yesButton.Focus();
        }
    }

    private void Select(UnityEngine.InputSystem.InputAction.CallbackContext callbackContext)
    {
        Focusable focusedElement = root.focusController.focusedElement;
        if (focusedElement == yesButton)
        {
            // A navigation submit event makes the focused button react as if activated, so
            // keyboard and gamepad input ends in the same clicked handlers as the mouse.
            yesButton.SendEvent(new NavigationSubmitEvent { target = yesButton });
        }
        else if (focusedElement == noButton)
        {
            noButton.SendEvent(new NavigationSubmitEvent { target = noButton });
        }
    }

    private void OnYesButtonClicked()
    {
        if (hostDoc.TryGetComponent(out Pause _))
        {
            Hide();
            // Time scale carries over across scene loads, so it is reset to 1 before the title
            // scene loads.
            Time.timeScale = 1f;
            SceneManager.LoadScene("Title Screen");
        }
        else
        {
            // Any host without a Pause component is treated as the title screen here.
            Application.Quit();
        }

        soundController.PlayAnyClickSound();
    }

    private void OnNoButtonClicked()
    {
        Hide();

        if (hostDoc.TryGetComponent(out Pause pause))
        {
            pause.TogglePause();
        }
        else
        {
            // This relies on a host without Pause having a Title component, since OnValidate only
            // picks documents with one of the two.
            hostDoc.GetComponent<Title>().EnableMenu();
        }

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

/*
 * Shows a how-to-play panel over a host menu document, which is either a pause menu or a title
 * menu. The panel starts transparent and disabled. Show fades it in and enables its Up, Down and
 * Submit actions, which only ever focus or press the single Back button. Back hides the panel,
 * draws the host on top again and returns control to the host, either by toggling its pause or by
 * re-enabling the Title menu.
 */
using System;
using Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using UnityEngine.InputSystem;
using Action = Actions.Action;

public class HowToPlay : MonoBehaviour
{
    public float fadeInDuration = 1;
    public Action.InterpolationMode fadeInMode = Action.InterpolationMode.easeIn_easeOut;
    public float fadeOutDuration = 1;
    public Action.InterpolationMode fadeOutMode = Action.InterpolationMode.easeIn_easeOut;
    private readonly ActionList actions = new(1, false);
    private VisualElement root;

    public Button back;
    [SerializeField]
    private UIDocument doc;
    [SerializeField]
    private UIDocument hostDoc;
    private UiInputController inputController;
    [SerializeField] 
    private UiSoundController soundController;

    private void Awake()
    {
        root = doc.rootVisualElement;
        root.style.opacity = 0;
        inputController = new UiInputController();
        
        back = root.Q<Button>("Back");
        back.clicked += OnBackClicked;
        back.RegisterCallback<FocusEvent>(OnButtonFocused);
        back.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        // Handlers are attached once here and never removed. EnableInputs and DisableInputs only
        // switch the actions on and off, so repeated Show calls do not stack them.
        inputController.UI2.Up.performed += Highlight;
        inputController.UI2.Down.performed += Highlight;
        inputController.UI2.Submit.performed += Select;
        root.SetEnabled(false);
    }
    
    void Update()
    {
        // Unscaled time keeps the fades running even when Time.timeScale is zero.
        actions.Update(Time.unscaledDeltaTime);
    }

    private void OnValidate()
    {
        foreach (var uiDoc in FindObjectsByType<UIDocument>(FindObjectsSortMode.None))
        {
            // The host is the first document found that carries either Pause or Title.
            if (uiDoc.TryGetComponent(out Pause _) || uiDoc.TryGetComponent(out Title _))
            {
                hostDoc = uiDoc;
                break;
            }
        }

        doc = GetComponent<UIDocument>();
        soundController = FindFirstObjectByType<UiSoundController>();
    }
    

    public void Show(float delay = 0)
    {
        EnableInputs();
        
        // The delay is handed to the fade action so callers can hold off the fade-in, but the
        // panel is enabled immediately regardless.
        actions.Add(new UIActionAlpha(root, 1, fadeInDuration, delay, fadeInMode));
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        root.SetEnabled(true);
        doc.sortingOrder = 1;
    }

    public void Hide(float delay = 0)
    {
        DisableInputs();
        actions.Add(new UIActionAlpha(root, 0, fadeOutDuration, delay, fadeOutMode));
        root.SetEnabled(false);
        
        doc.sortingOrder = 0;
        
        hostDoc.sortingOrder = 1;
    }
    
    void Highlight(InputAction.CallbackContext _)
    {
        // Back is the only control, so either direction simply moves focus onto it.
        if (root.focusController.focusedElement != back)
            back.Focus();
    }

    void Select(InputAction.CallbackContext _)
    {
        var current = root.focusController.focusedElement;
        if (current == back)
        {
            back.SendEvent(new NavigationSubmitEvent {target = back});
        }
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
    
    private void OnBackClicked()
    {
        Hide();
        
        // A pause-menu host is toggled back; otherwise the host is expected to carry Title.
        if (hostDoc.TryGetComponent(out Pause p))
            p.TogglePause();
        else
            hostDoc.GetComponent<Title>().EnableMenu();

        soundController.PlayAnyClickSound();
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

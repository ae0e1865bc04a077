/*
 * Runs a volume settings panel, drawn by a UI Toolkit document, that sits over a title-menu
 * document. Awake finds the music slider, the effects slider and the Back button, hooks their
 * events and loads the stored volumes into the sliders. The panel starts transparent and disabled
 * until Show fades it in and turns on the Up, Down, Left, Right and Submit actions, which move
 * focus, nudge the focused slider and press Back. Slider changes write rounded volumes into
 * Settings. Hide, reached through Back, fades the panel out, hands the draw order back to the host
 * and saves Settings.
 */
using Actions;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;
using Action = Actions.Action;

public class GameSettings : MonoBehaviour
{
    public float fadeInDuration = 1;
    public Action.InterpolationMode fadeInMode = Action.InterpolationMode.easeIn_easeOut;
    public float fadeOutDuration = 1;
    public Action.InterpolationMode fadeOutMode = Action.InterpolationMode.easeIn_easeOut;
    /// <summary>
    /// Queue of running UI actions: Show and Hide add opacity fades to it, and Update advances them
    /// every frame.
    /// </summary>
    private readonly ActionList actions = new(1, false);
    
    private VisualElement root;
    private VisualElement dragger;
    private VisualElement bar;
    private VisualElement boxDragger;
    
    private Slider BGMslider;
    private Slider SFXslider;
    private Slider currSlider;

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
        // The panel starts fully transparent here and is disabled at the end of Awake, so nothing
        // shows or takes input until Show runs.
        root = doc.rootVisualElement;
        root.style.opacity = 0;
        inputController = new UiInputController();

        // Q returns the first element named unity-dragger in the tree, and AddElements hangs its
        // extra bar and box on that element.
        dragger = root.Q<VisualElement>("unity-dragger");
        BGMslider = root.Q<Slider>("SoundSlider");
        SFXslider = root.Q<Slider>("SfxSlider");
        back = root.Q<Button>("Back");
        
        back.clicked += OnBackClicked;
        back.RegisterCallback<FocusEvent>(OnButtonFocused);
        back.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        BGMslider.RegisterCallback<ChangeEvent<float>>(OnBgmValueChanged);
        SFXslider.RegisterCallback<ChangeEvent<float>>(OnSfxValueChanged);

        // The change callbacks are registered before this call, so assigning the stored volumes to
        // the sliders can raise change events that write the rounded values back into Settings.
        InitSettings();
        
        root.SetEnabled(false);
    }
    
    void Update()
    {
        // Fades advance by scaled frame time, so they progress only while Time.timeScale is above
        // zero.
        actions.Update(Time.deltaTime);
        var scrollInput = inputController.UI.Scroll.ReadValue<Vector2>();
        // Horizontal scroll always drives the music slider, whichever element has focus, and adds
        // the scroll amount to its value.
        if (scrollInput.x != 0)
        {
            currSlider = BGMslider;
            currSlider.value += inputController.UI.Scroll.ReadValue<Vector2>().x;
        }
    }

    private void OnValidate()
    {
        // Editor-time wiring picks as host the first document found that also carries a Title
        // component. No sort order is requested, so if several documents qualify, which one wins
        // is unspecified.
        foreach (var uiDoc in FindObjectsByType<UIDocument>(FindObjectsSortMode.None))
        {
            if (uiDoc.TryGetComponent(out Title _))
            {
                hostDoc = uiDoc;
                break;
            }
        }

        doc = GetComponent<UIDocument>();
        soundController = FindFirstObjectByType<UiSoundController>();
    }

    public void Show()
    {
        // Every Show adds the navigation handlers again and only Hide removes them, so Show and
        // Hide must alternate or each press runs a handler more than once.
        EnableInputs();
        
        actions.Add(new UIActionAlpha(root, 1, fadeInDuration, 0, fadeInMode));
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        // Enabling the panel and raising its sorting order to 1 lets it draw above, and take input
        // over, documents with a lower order.
        root.SetEnabled(true);
        doc.sortingOrder = 1;
    }

    public void Hide()
    {
        DisableInputs();
        actions.Add(new UIActionAlpha(root, 0, fadeOutDuration, 0, fadeOutMode));
        // The panel is disabled at once while the fade-out is still running, so it stops taking
        // input before it becomes invisible.
        root.SetEnabled(false);
        
        doc.sortingOrder = 0;
        
        hostDoc.sortingOrder = 1;
        
        Settings.Save();
    }

    private void EnableInputs()
    {
        inputController.UI2.Up.Enable();
        inputController.UI2.Down.Enable();
        inputController.UI2.Submit.Enable();
        inputController.UI2.Left.Enable();
        inputController.UI2.Right.Enable();
        
        inputController.UI2.Up.performed += Up;
        inputController.UI2.Down.performed += Down;
        inputController.UI2.Submit.performed += Select;
        inputController.UI2.Left.performed += UpdateSliderLeft;
        inputController.UI2.Right.performed += UpdateSliderRight;
    }

    private void DisableInputs()
    {
        inputController.UI2.Up.Disable();
        inputController.UI2.Down.Disable();
        inputController.UI2.Submit.Disable();
        inputController.UI2.Left.Disable();
        inputController.UI2.Right.Disable();

        inputController.UI2.Up.performed -= Up;
        inputController.UI2.Down.performed -= Down;
        inputController.UI2.Submit.performed -= Select;
        inputController.UI2.Left.performed -= UpdateSliderLeft;
        inputController.UI2.Right.performed -= UpdateSliderRight;
    }

    private void AddElements()
    {
        // Adds two styled children to the dragger. The box ignores picking, so pointer events pass
        // through it to the dragger underneath.
        bar = new VisualElement();
        dragger.Add(bar);
        bar.name = "Bar";
        bar.AddToClassList("bar");
                
        boxDragger = new VisualElement();
        dragger.Add(boxDragger);
        boxDragger.name = "BoxDragger";
        boxDragger.AddToClassList("boxDragger");
        boxDragger.pickingMode = PickingMode.Ignore;
    }
        
    private void Up(InputAction.CallbackContext callbackContext)
    {
        // Up steps effects slider to music slider to Back and then wraps to the effects slider.
        // Any other focus, including none, goes to the music slider.
        var current = root.focusController.focusedElement;
        if (current == BGMslider)
            back.Focus();
        else if (current == back)
            SFXslider.Focus();
        else
            BGMslider.Focus();
    }
        
    private void  Down(InputAction.CallbackContext callbackContext)
    {
        // Down steps the other way, from music to effects to Back, and any other focus, including
        // none, starts at the music slider.
        var current = root.focusController.focusedElement;
        if (current == BGMslider)
            SFXslider.Focus();
        else if (current == SFXslider)
            back.Focus();
        else
            BGMslider.Focus();
    }

    private void Select(InputAction.CallbackContext callbackContext)
    {
        var current = root.focusController.focusedElement;
        if (current == back)
        {
            // Only Back responds to Submit. The submit event makes the button fire its clicked
            // handler, OnBackClicked.
            back.SendEvent(new NavigationSubmitEvent { target = back });
        }
    }

    private void UpdateSliderLeft(InputAction.CallbackContext callbackContext)
    {
        var current = root.focusController.focusedElement;
        if (current == back) return;
        // Each Left press lowers the focused slider by exactly one unit, and with nothing focused
        // nothing changes.
        if (current == BGMslider) BGMslider.value -= 1;
        else if (current == SFXslider) SFXslider.value -= 1;
    }

    private void UpdateSliderRight(InputAction.CallbackContext callbackContext)
    {
        var current = root.focusController.focusedElement;
        if (current == back) return;
        if (current == BGMslider) BGMslider.value += 1;
        else if (current == SFXslider) SFXslider.value += 1;
    }

    private void OnBackClicked()
    {
        // Hide already saves Settings and gives the host document sorting order 1 before the title
        // menu is re-enabled.
        Hide();
        hostDoc.GetComponent<Title>().EnableMenu();
        hostDoc.sortingOrder = 1;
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
    
    private void OnBgmValueChanged(ChangeEvent<float> evt)
    {
        // Mathf.Round sends halves to the even neighbour, so 42.6 stores 43 and 2.5 stores 2. The
        // slider itself keeps the unrounded value.
        float rounded = Mathf.Round(evt.newValue);
        Debug.Log(rounded);
        Settings.BgmVolume = rounded;
    }
    private void OnSfxValueChanged(ChangeEvent<float> evt)
    {
        float rounded = Mathf.Round(evt.newValue);
        Debug.Log(rounded);
        Settings.SeVolume = rounded;
    }
    
    private void InitSettings()
    {
        Settings.Init();
         
        BGMslider.value = Settings.BgmVolume;
        SFXslider.value = Settings.SeVolume;
    }
}

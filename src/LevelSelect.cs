/*
 * Drives a level-select menu built with UI Toolkit. Awake finds six buttons, wires each one to a
 * click handler and the shared hover sound, enables the Up, Down and Submit actions and frees the
 * mouse cursor. Up and Down move focus around a fixed ring of buttons, and Submit presses the
 * focused one. Every click goes through OnButtonClicked, which turns the actions off, plays a
 * click sound and loads the scene named for that button, including the title screen for Back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;
using UnityEngine.InputSystem;

public class LevelSelect : MonoBehaviour
{
    public VisualElement root;
    public Button tutorial;
    public Button level1;
    public Button level2;
    public Button level3;
    public Button level4;
    public Button back;
    
    /// <summary>
    /// Serialized, but Awake always replaces it with a new controller.
    /// </summary>
    [SerializeField] private UiInputController inputController;
    [SerializeField] private UiSoundController soundController;
    
    // This function will run on the first frame
    private void Awake()
    {
        // Assumes a UIDocument on the same object. The buttons are looked up by element name, with
        // level4 bound to the element named Level3AButton.
        root = GetComponent<UIDocument>().rootVisualElement;
        
        inputController = new UiInputController();

        tutorial = root.Q<Button>("TutorialButton");
        level1 = root.Q<Button>("Level1Button");
        level2 = root.Q<Button>("Level2Button");
        level3 = root.Q<Button>("Level3Button");
        level4 = root.Q<Button>("Level3AButton");
        back = root.Q<Button>("BackButton");

        tutorial.clicked += OnTutorialClicked;
        tutorial.RegisterCallback<FocusEvent>(OnButtonFocused);
        tutorial.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        level1.clicked += OnLevel1Clicked;
        level1.RegisterCallback<FocusEvent>(OnButtonFocused);
        level1.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        level2.clicked += OnLevel2Clicked;
        level2.RegisterCallback<FocusEvent>(OnButtonFocused);
        level2.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        level3.clicked += OnLevel3Clicked;
        level3.RegisterCallback<FocusEvent>(OnButtonFocused);
        level3.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        level4.clicked += OnLevel4Clicked;
        level4.RegisterCallback<FocusEvent>(OnButtonFocused);
        level4.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        back.clicked += OnBackClicked;
        back.RegisterCallback<FocusEvent>(OnButtonFocused);
        back.RegisterCallback<MouseOverEvent>(OnButtonHovered);
        
        // Actions are enabled here rather than on show, so the menu reads input from its first
        // frame until a button is clicked.
        inputController.UI.Up.Enable();
        inputController.UI.Up.performed += Up;
        
        inputController.UI.Down.Enable();
        inputController.UI.Down.performed += Down;
        
        inputController.UI.Submit.Enable();
        inputController.UI.Submit.performed += Select;
        
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void OnValidate()
    {
        soundController = FindFirstObjectByType<UiSoundController>();
    }


    private void Up(InputAction.CallbackContext callbackContext)
    {
        // Up walks from back to level4, level3, level2, level1 and tutorial. From tutorial, or
        // with no focus, it wraps to back.
        var current = root.focusController.focusedElement;
        if (current == level1)
            tutorial.Focus();
        else if (current == level2)
            level1.Focus();
        else if (current == level3)
            level2.Focus();
        else if (current == level4)
            level3.Focus();
        else if (current == back)
            level4.Focus();
        else
            back.Focus();
    }
        
    private void  Down(InputAction.CallbackContext callbackContext)
    {
        // Down walks the same ring the other way. From back, or with no focus, it starts at
        // tutorial.
        var current = root.focusController.focusedElement;
        if (current == tutorial)
            level1.Focus();
        else if (current == level1)
            level2.Focus();
        else if (current == level2)
            level3.Focus();
        else if (current == level3)
            level4.Focus();
        else if (current == level4)
            back.Focus();
        else
            tutorial.Focus();
    }

    private void Select(InputAction.CallbackContext callbackContext)
    {
        // Sending a submit event to the focused button makes it fire its clicked handler, so
        // selecting with Submit follows the same path as a mouse click.
        var current = root.focusController.focusedElement;
        if (current == tutorial)
        {
            tutorial.SendEvent(new NavigationSubmitEvent { target = tutorial });
        }
        else if (current == level1)
        {
            level1.SendEvent(new NavigationSubmitEvent { target = level1 });
        }
        else if (current == level2)
        {
            level2.SendEvent(new NavigationSubmitEvent { target = level2 });
        }
        else if (current == level3)
        {
            level3.SendEvent(new NavigationSubmitEvent { target = level3 });
        }
        else if (current == level4)
        {
            level4.SendEvent(new NavigationSubmitEvent { target = level4 });
        }
        else if (current == back)
        {
            back.SendEvent(new NavigationSubmitEvent { target = back });
        }
    }

    private void OnButtonFocused(FocusEvent _)
    {
        soundController.PlayHoverSound();
    }

    private void OnButtonHovered(MouseOverEvent _)
    {
        soundController.PlayHoverSound();
    }
    
    private void OnButtonClicked(string sceneName)
    {
        // Turning off the three actions first stops them triggering this menu's handlers while the
        // next scene loads.
        inputController.UI.Up.Disable();
        inputController.UI.Down.Disable();
        inputController.UI.Submit.Disable();
        soundController.PlayAnyClickSound();
        // LoadScene by name replaces the current scene, and each name must match a scene included
        // in the build.
        SceneManager.LoadScene(sceneName);
    }

    private void OnTutorialClicked()
    {
        // Scene names below are passed exactly as written, so renaming a scene means changing the
        // matching string here.
        OnButtonClicked("Tutorial Level");
    }
    
    private void OnLevel1Clicked()
    {
        OnButtonClicked("Level 1");
    }

    private void OnLevel2Clicked()
    {
        OnButtonClicked("Level 2");   
    }

    private void OnLevel3Clicked()
    {
        OnButtonClicked("Level 3");
    }

    private void OnLevel4Clicked()
    {
        OnButtonClicked("Level 4");
    }
    
    private void OnBackClicked()
    {
        OnButtonClicked("Title Screen");
    }
}

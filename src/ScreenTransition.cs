using Actions;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// Full-screen fade. Enabling it runs one transition: the overlay fades in, then out, and the
/// component disables itself, so enabled means a transition is running.
/// </summary>
public class ScreenTransition : MonoBehaviour
{
    public event System.Action OnStart;
    public event System.Action OnUpdateFadeIn;
    public event System.Action OnFinishFadeIn;
    public event System.Action OnFinishFadeOut;

    public float fadeInDuration = 1;
    public Action.InterpolationMode fadeInMode = Action.InterpolationMode.easeIn_easeOut;
    public float fadeOutDuration = 1;
    public Action.InterpolationMode fadeOutMode = Action.InterpolationMode.easeIn_easeOut;

    private readonly ActionList actions = new ActionList(1, false);
    private VisualElement overlay;
    private Phase phase;

    /// <summary>
    /// 1 while the screen is clear, 0 while the overlay covers it.
    /// </summary>
    public float InverseOpacity => 1 - overlay.style.opacity.value;

    private void Awake()
    {
        overlay = GetComponent<UIDocument>().rootVisualElement.Q<VisualElement>("Overlay");
    }

    private void OnEnable()
    {
        phase = Phase.Start;
    }

    private void Update()
    {
        switch (phase)
        {
            case Phase.Start:
                // Fired from Update rather than OnEnable, since listeners subscribe in their Awake.
                OnStart?.Invoke();
                actions.Add(new UIActionAlpha(overlay, 1, fadeInDuration, 0, fadeInMode));
                phase = Phase.FadeIn;
                break;
            case Phase.FadeIn:
                bool opaque = actions.Update(Time.deltaTime);
                OnUpdateFadeIn?.Invoke();
                if (!opaque)
                    return;
                OnFinishFadeIn?.Invoke();
                actions.Add(new UIActionAlpha(overlay, 0, fadeOutDuration, 0, fadeOutMode));
                phase = Phase.FadeOut;
                break;
            case Phase.FadeOut:
                if (!actions.Update(Time.deltaTime))
                    return;
                OnFinishFadeOut?.Invoke();
                enabled = false;
                break;
        }
    }

    private enum Phase
    {
        Start,
        FadeIn,
        FadeOut,
    }
}

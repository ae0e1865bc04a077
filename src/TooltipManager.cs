using System.Collections.Generic;
using Actions;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// Shows one hint at a time through a small state machine: Wait, Evaluate, Show, and Hide, with
/// fades run by its own action list.
/// </summary>
public class TooltipManager : MonoBehaviour
{
    private readonly ActionList actionList = new ActionList(1, false);
    private readonly List<TooltipObject> tooltips = new List<TooltipObject>();

    /// <summary>
    /// Ids are list indices starting at 0, so -1 marks no tooltip.
    /// </summary>
    private const int invalidId = -1;
    
    //Info about current work
    private int workId = invalidId;
    private TooltipStatus status;

    //Info about the message currently in the pipe
    private int nextId = invalidId;

    private Label label = null;

    private void Awake()
    {
        //Accessing label component
        VisualElement root = GetComponent<UIDocument>().rootVisualElement;
        label = root.Q<Label>("text");

        //Label is initially transparent
        label.style.opacity = 0;
    }

    private void Update()
    {
        switch(status)
        {
            case TooltipStatus.Wait:
                UpdateStatusWait();
                break;
            case TooltipStatus.Hide:
                UpdateStatusHide();
                break;
            case TooltipStatus.Evaluate:
                UpdateStatusEvaluate();
                break;
            case TooltipStatus.Show:
                UpdateStatusShow();
                break;
        }
    }

    private void UpdateStatusWait()
    {
        if(nextId <= invalidId)
            return;

        status = TooltipStatus.Evaluate;
    }
    /// <summary>
    /// Stays in Hide until the fade-out finishes, then clears the current id and checks for a
    /// queued request.
    /// </summary>
    private void UpdateStatusHide()
    {
        if(!actionList.Update(Time.deltaTime))
            return;

        workId = invalidId;
        status = TooltipStatus.Evaluate;
    }
    private void UpdateStatusEvaluate()
    {
        if(nextId == invalidId)
        {
            status = TooltipStatus.Wait;
            return;
        }

        ShowTooltip();

        // nextId must be an index returned by RegisterTooltip; any other value throws here.
        label.text = tooltips[nextId].Text;
        workId = nextId;
        nextId = invalidId;

        status = TooltipStatus.Show;
    }
    /// <summary>
    /// Once the fade-in ends, the label stays visible in Wait until KillTooltip or a new request
    /// hides it.
    /// </summary>
    private void UpdateStatusShow()
    {
        if(!actionList.Update(Time.deltaTime))
            return;

        status = TooltipStatus.Wait;
    }

    /// <summary>
    /// Ids are the order of registration, so they stay valid only while the list is never removed
    /// from.
    /// </summary>
    public int RegisterTooltip(TooltipObject tooltipObject)
    {
        int newId = tooltips.Count;
        tooltips.Add(tooltipObject);
        return newId;
    }

    /// <summary>
    /// A new request hides the current tooltip first, and only the latest request survives; earlier
    /// pending ids are overwritten.
    /// </summary>
    public void RequestTooltip(int id)
    {
        //Kill any currently active tooltips
        KillTooltip(workId);

        nextId = id;
    }
    /// <summary>
    /// Exits drop a pending request for the same tooltip, and are otherwise ignored unless they are
    /// for the tooltip currently shown, so leaving an old area cannot hide a newer hint.
    /// </summary>
    public void KillTooltip(int id)
    {
        //That tooltip is waiting to be shown
        if(id == nextId)
            nextId = invalidId;

        //That tooltip is not being worked on
        if(id != workId)
            return;

        //There is no pending work
        if(workId <= invalidId)
            return;

        HideTooltip();
    }

    private enum TooltipStatus
    {
        Wait,
        Hide,
        Evaluate,
        Show,
    }

    private void HideTooltip()
    {
        var hide = new UIActionAlpha(label, 0, 0.5f, 0, Action.InterpolationMode.easeIn_easeOut);
        actionList.Add(hide);
        status = TooltipStatus.Hide;
    }
    private void ShowTooltip()
    {
        // Opacity is forced to 0 only while the action is built, presumably so it records 0 as its
        // start value, then restored to avoid a visible jump.
        float originalAlpha = label.style.opacity.value;

        label.style.opacity = 0;
        var show = new UIActionAlpha(label, 1, 0.5f, 0, Action.InterpolationMode.easeIn_easeOut);
        label.style.opacity = originalAlpha;

        actionList.Add(show);
    }
}

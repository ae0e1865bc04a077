/*
 * Registers this object's hint text with a TooltipManager on Awake and keeps the returned id, then
 * requests that tooltip when a collider tagged "Player" enters the trigger and kills it on exit.
 */
using UnityEngine;

public class TooltipObject : MonoBehaviour
{
    [SerializeField]
    private TooltipManager tooltipManager;

    [SerializeField]
    private string text;
    public string Text
    {
        get
        {
            return text;
        }
    }

    private int id;

    private void Awake()
    {
        // The id is the list index, so the third object registered gets 2.
        id = tooltipManager.RegisterTooltip(this);
    }

    private void OnValidate()
    {
        tooltipManager = FindFirstObjectByType<TooltipManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(!other.CompareTag("Player"))
            return;

        tooltipManager.RequestTooltip(id);
    }
    private void OnTriggerExit(Collider other)
    {
        if(!other.CompareTag("Player"))
            return;

        tooltipManager.KillTooltip(id);
    }
}

using System.Collections.Generic;
using Actions;

/// <summary>
/// Runs timed actions. When blocking, only the first action runs until it finishes; otherwise all
/// run together, each counting its own delay from when it was added.
/// </summary>
public class ActionList
{
    private readonly List<Action> actions = new List<Action>();
    private readonly float timeScale;
    private readonly bool blocking;

    public ActionList(float timeScale, bool blocking)
    {
        this.timeScale = timeScale;
        this.blocking = blocking;
    }

    public void Add(Action action)
    {
        actions.Add(action);
    }

    /// <summary>
    /// Advances the actions by dt times the time scale and drops those that finish; returns true
    /// once nothing is left running.
    /// </summary>
    public bool Update(float dt)
    {
        for (int i = 0; i < actions.Count; ++i)
        {
            if (actions[i].Update(dt * timeScale))
            {
                actions.RemoveAt(i--);
                continue;
            }

            if (blocking)
                break;
        }

        return actions.Count == 0;
    }
}

/*
 * Declares three parameterless callbacks for the start, updates and end of a laser event.
 */
using UnityEngine;

namespace EchoEngine.Objects;

public interface ILaserEventListener
{
    public void OnLaserStart();
    public void OnLaserUpdate();
    public void OnLaserEnd();
}

/*
 * Moves two rod transforms between retracted and extended heights with a four-state machine. An
 * interaction or NotifyEventChange starts a move from a resting state. Update then advances _rate
 * each frame, and UpdateObject places both rods from that value.
 */
using EchoEngine.Objects;
using UnityEngine;

public class Piston : MonoBehaviour, IInteractableObject
{
    [SerializeField]
    private Transform _outerRod;

    [SerializeField]
    private Transform _innerRod;

    private enum PistonState
    {
        Retracted,
        Extend,
        Extended,
        Retract
    }

    /// <summary>
    /// Starts as Retracted, the enum's default value, with _rate at 0.
    /// </summary>
    private PistonState _state;

    private float _rate;

    [SerializeField]
    private float _speed;

    private const float _retractRate = 0f;

    private const float _extendRate = 1f;


    private void Update()
    {
        switch (_state)
        {
            case PistonState.Extend:
                // Lerp between 0 and 1 only clamps its input, so _rate climbs by _speed per second
                // and stops at exactly 1. For example, 0.9 + 2 * 0.1 gives 1.1, which is clamped
                // to 1, so the exact equality check below succeeds.
                _rate = Mathf.Lerp(_retractRate, _extendRate, _rate + _speed * Time.deltaTime);
                UpdateObject();
                if (_rate == _extendRate)
                {
                    _state = PistonState.Extended;
                }
                break;
            
            case PistonState.Retract:
                // The same clamp works downward, so _rate ends at exactly 0 and the equality check
                // can match.
                _rate = Mathf.Lerp(_retractRate, _extendRate, _rate - _speed * Time.deltaTime);
                UpdateObject();
                if(_rate == _retractRate)
                {
                    _state = PistonState.Retracted;
                }
                break;
        }
    }

    private void UpdateObject()
    {
        Vector3 outerPosition = _outerRod.transform.localPosition;
        Vector3 innerPosition = _innerRod.transform.localPosition;

        // A _rate of 0 gives the retracted heights and 1 the extended ones; only y changes, while
        // x and z keep their current local values.
        outerPosition.y = Mathf.Lerp(0.5f, 1.1f, _rate);
        innerPosition.y = Mathf.Lerp(1f / 6f, 1f/1.2f, _rate);

        _outerRod.transform.localPosition = outerPosition;
        _innerRod.transform.localPosition = innerPosition;
    }

    public void NotifyEventChange()
    {
        switch(_state)
        {
            // The moving states are not handled here, so calls made during Extend or Retract are
            // ignored.
            case PistonState.Retracted:
                _state = PistonState.Extend;
                break;
            
            case PistonState.Extended:
                _state = PistonState.Retract;
                break;
        }
    }

    public void OnInteract(in RaycastHit hitInfo, PlayerController user)
    {
        NotifyEventChange();
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Demo for Fire Wall Effect
/// </summary>
public class FireWallDemo : MonoBehaviour
{
    /// <summary>
    /// How much the user draged their finger since last we tracked
    /// </summary>
    private float _dragDistanceMagnitude;

    /// <summary>
    /// Should we track the finger dragging for fire positions
    /// </summary>
    private bool _tracking;

    /// <summary>
    /// How much the user needs to drag to add a new firewall effect position
    /// </summary>
    private float _dragThresholdMagnitude= .5f;
    
    /// <summary>
    /// Our effect controller
    /// </summary>
    private EffectTrackerBehaviour _effectBehaviour;

    /// <summary>
    /// Register callbacks for MOUSE_DOWN and MOUSE_UP event
    /// </summary>
    void OnEnable()
    {
        // Looked up on each enable; a missing EffectTrackerBehaviour throws on the first click.
        _effectBehaviour = GetComponent<EffectTrackerBehaviour>();
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_DOWN, HandleMouseDownCallback);
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_UP, HandleMouseUpCallback);
    }

    /// <summary>
    /// On mouse down start the event to track all positions under the mouse and activate the audio of the effect
    /// </summary>
    /// <param name="eventID">MOUSE_DOWN Event registered as a callback</param>
    void HandleMouseDownCallback(EventManager.EventID eventID)
    {
        // Guards against a second monitor loop while one is still tracking.
        if (!_tracking)
        {
            StartCoroutine(MonitorEffectInput());
        }

        //We've clicked the mouse so have the effect start making noises
        if (_effectBehaviour._active)
        {
            _effectBehaviour.StartActivateAudio();
        }
    }

    /// <summary>
    /// When the mouse button is released we will no longer add new emission points, it'll finish
    /// making all of the remaining replicas stay active until the end of their lifetime then decay
    /// and turn off.
    /// </summary>
    /// <param name="eventID">MOUSE_UP Event registered as a callback</param>
    void HandleMouseUpCallback(EventManager.EventID eventID)
    {
        _tracking = false;
    }

    /// <summary>
    /// Continually check the position of the mouse in the scene to determine when a new fire effect
    /// should be created.
    /// </summary>
    IEnumerator MonitorEffectInput()
    {
        // Set before the first yield so a quick second click does not start another loop.
        _tracking = true;

        //Fire at the first hit
        if (InputManager.s_hitInfo.collider != null)
        {
            // The first point is added right away, with no drag needed.
            _effectBehaviour.AddEmissionPoint(InputManager.s_hitInfo.point);
        }

        //While active, keep track of the drag
        while (_tracking)
        {
            //Track the overall drag vector
            _dragDistanceMagnitude += InputManager.s_mouseWorldDelta.magnitude;

            //Overall drag has exceeded the threshold and we're still interacting with the model so create a new fire effect
            if (_dragDistanceMagnitude > _dragThresholdMagnitude && InputManager.s_hitInfo.collider != null)
            {
                _effectBehaviour.AddEmissionPoint(InputManager.s_hitInfo.point);
                // Resets the sum so the next point needs another 0.5 units of drag; distance
                // gathered off the model is still counted.
                _dragDistanceMagnitude = 0;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Unregister Mouse Up and Mouse Down events when the game object is not being used
    /// </summary>
    void OnDisable()
    {
        // The monitor loop stops with the object, so a drag held now ends here.
        _tracking = false;
        if (Application.isPlaying)
        {
            EventManager.Instance.UnregisterCallback(EventManager.EventID.MOUSE_DOWN, HandleMouseDownCallback);
            EventManager.Instance.UnregisterCallback(EventManager.EventID.MOUSE_UP, HandleMouseUpCallback);
        }
    }
}

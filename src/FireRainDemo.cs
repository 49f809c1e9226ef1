using UnityEngine;

/// <summary>
/// Demo for Rain Effect
/// </summary>
public class FireRainDemo : MonoBehaviour
{
    private EffectRainBehaviour _effectBehaviour;

    private void OnEnable()
    {
        // Needs EventManager.Instance set already; the tester instantiates this demo after the
        // scene's Awake calls. Made again on each enable, as OnDisable removes it.
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_DOWN, HandleMouseDownCallback);
    }
    
    /// <summary>
    /// On mouse down we start our rain effect.
    /// </summary>
    /// <param name="eventID">MOUSE_DOWN Event registered as a callback</param>
    void HandleMouseDownCallback(EventManager.EventID eventID)
    {
        // Looked up on each click, so the component must be on this object.
        _effectBehaviour = GetComponent<EffectRainBehaviour>();

        if (InputManager.s_hitInfo.collider == null)
        {
            _effectBehaviour.StartEffect();
        }
        else
        {
            // The rain is centred on the clicked point, in world space like the no-hit path.
            _effectBehaviour.StartEffect(InputManager.s_hitInfo.point);
        }
    }

    /// <summary>
    /// Unregister our mouse down event when the game object is disabled
    /// </summary>
    private void OnDisable()
    {
        // Skips the unregister outside play mode.
        if (Application.isPlaying)
        {
            EventManager.Instance.UnregisterCallback(EventManager.EventID.MOUSE_DOWN, HandleMouseDownCallback);
        }
    }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// Demo for Fireball Effect
/// </summary>
public class FireballDemo : MonoBehaviour
{
    private EffectProjectileBehaviour _effectBehaviour;

    /// <summary>
    /// Register mouse down and mouse up callbacks
    /// </summary>
    private void OnEnable()
    {
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_DOWN, HandleMouseDownCallback);
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_UP, HandleMouseUpCallback);
    }
    /// <summary>
    /// On Mouse Down start the Effect then start checking for the direction the player is pointing at
    /// </summary>
    /// <param name="eventID">MOUSE_DOWN Event registered as a callback</param>
    void HandleMouseDownCallback(EventManager.EventID eventID)
    {
        // Looked up on each press; mouse up then clears it.
        _effectBehaviour = GetComponent<EffectProjectileBehaviour>();

        if (InputManager.s_hitInfo.collider == null)
        {
            _effectBehaviour.StartEffect();
        }
        else
        {
            // The aim is given relative to this object's position.
            _effectBehaviour.StartEffect(InputManager.s_hitInfo.point - transform.position);
            // Only started when the press hits something; the loop ends when mouse up clears
            // _effectBehaviour.
            StartCoroutine(UpdateDirection());
        }
    }

    /// <summary>
    /// On mouse up stop the effect from occuring and release the effect behaviour
    /// </summary>
    /// <param name="eventID">MOUSE_UP Event registered as a callback</param>
    void HandleMouseUpCallback(EventManager.EventID eventID)
    {
        // Assumes a press came first; a release without one finds _effectBehaviour null and
        // throws.
        _effectBehaviour.StopEffect();
        _effectBehaviour = null;
    }

    /// <summary>
    /// Check the position of the mouse in the 3d scene and use it to determine the direction the
    /// player is pointing in for the projectile
    /// </summary>
    IEnumerator UpdateDirection()
    {
        // Tied to the reference: after mouse up sets it to null, the loop ends on its next frame.
        while (_effectBehaviour != null)
        {
            //Update the direction the effect is heading based on the player's touch
            if (InputManager.s_hitInfo.collider != null)
            {
                _effectBehaviour._effectDirection = InputManager.s_hitInfo.point - transform.position;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Unregister events when not using effect
    /// </summary>
    void OnDisable()
    {
        if (Application.isPlaying)
        {
            EventManager.Instance.UnregisterCallback(EventManager.EventID.MOUSE_DOWN, HandleMouseDownCallback);
            EventManager.Instance.UnregisterCallback(EventManager.EventID.MOUSE_UP, HandleMouseUpCallback);
        }
    }
}

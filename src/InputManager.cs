using System.Collections;
using UnityEngine;

/// <summary>
/// Does some 3d to world calculations and fires events when the mouse is clicked
/// </summary>
public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Keeps the position of the mouse in screen coordinates so it can be accessed by other classes
    /// </summary>
    public static Vector3 s_mousePosition = Vector3.zero;
    
    /// <summary>
    /// Delta of mouse between two frames
    /// </summary>
    public static Vector3 s_mouseScreenDelta = Vector3.zero;

    /// <summary>
    /// Used to keep track of mouse movement, or finger drag
    /// </summary>
    public static Vector3 s_mouseWorldDelta = Vector3.zero;

    /// <summary>
    /// Keeps track of the position of the mouse in world space (projected from screen space) so we can calculate
    /// information about the current position of the mouse via projection via raycast against the physics engine.
    /// </summary>
    public static RaycastHit s_hitInfo = new RaycastHit();

    /// <summary>
    /// Culling mask to test for collisions against
    /// </summary>
    public LayerMask _cullingMask;

    /// <summary>
    /// Represents touch/mouse in 3d, always attached to hit point
    /// </summary>
    public Transform _dot;
	
    /// <summary>
    /// Create a ray that will be created from a screen point to 3d and then into the physics engine
    /// </summary>
    private Ray _screenRay;
    
	/// <summary>
    /// Set the _dot to clone over to use for a 3d representation of the users finger, hide our cursor
    /// </summary>
    void Start()
    {
        // The serialized prefab reference is replaced by its scene clone.
        if (_dot != null)
        {
            _dot = (Transform)Instantiate(_dot, transform.position, Quaternion.identity);
        }

        // Hides the system cursor; the dot stands in for it.
        Cursor.visible = false;

        StartCoroutine(ProcessInput());
	}
    
    /// <summary>
    /// Continuously calculate the world position of the user's finger/mouse, check for collisions
    /// and fire mouse up and mouse down events
    /// </summary>
    /// <returns></returns>
    IEnumerator ProcessInput()
    {
        Vector3 lastMousePosition = Input.mousePosition;
        Vector3 lastMouseWorldPosition = Vector3.zero;

        while (true)
        {
            s_mousePosition = Input.mousePosition;

            // This delta is scaled by the frame time, unlike the world delta below.
            s_mouseScreenDelta = (s_mousePosition - lastMousePosition) * Time.deltaTime;

            _screenRay = Camera.main.ScreenPointToRay(s_mousePosition);

            // On a miss, s_hitInfo is reset, so its collider is null and its point is zero;
            // callers must check the collider.
            Physics.Raycast(_screenRay, out s_hitInfo, Mathf.Infinity, _cullingMask);

            // A miss makes the point zero, so moving on or off the model gives a jump as large as
            // the hit point's distance from origin.
            s_mouseWorldDelta = (s_hitInfo.point - lastMouseWorldPosition);

            //Move the dot to where the mouse is in the world
            if (_dot != null)
            {
                _dot.position = s_hitInfo.point;
            }

            lastMousePosition = Input.mousePosition;
            lastMouseWorldPosition = s_hitInfo.point;

            // Posted after the raycast, so handlers see this frame's hit.
            if (Input.GetMouseButtonDown(0))
            {
                EventManager.Instance.PostEvent(EventManager.EventID.MOUSE_DOWN);
            }

            if (Input.GetMouseButtonUp(0))
            {
                EventManager.Instance.PostEvent(EventManager.EventID.MOUSE_UP);
            }

            yield return null;
        }
    }
}

using UnityEngine;

/// <summary>
/// A 3D button: raises OnMousePressed when the left mouse button goes down over its own collider
/// and OnMouseUp when it comes up over it.
/// </summary>
public class Clickable3DObject : MonoBehaviour
{
	public delegate void OnMouseUp_EventHandler(object sender, int fingerID);

	public delegate void OnMousePressed_EventHandler(object sender, int touchID);

	public event OnMouseUp_EventHandler OnMouseUp;

	public event OnMousePressed_EventHandler OnMousePressed;

	void Update()
	{
		// The mouse stands in for the first finger.
		if (Input.GetMouseButtonDown(0) && IsMouseOver() && OnMousePressed != null)
		{
			OnMousePressed(this, 0);
		}
		if (Input.GetMouseButtonUp(0) && IsMouseOver() && OnMouseUp != null)
		{
			OnMouseUp(this, 0);
		}
	}

	bool IsMouseOver()
	{
		RaycastHit hit;
		// Only the nearest collider counts, so a button behind another is not pressed.
		return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) && hit.transform == transform;
	}
}

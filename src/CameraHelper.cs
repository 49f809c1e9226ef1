using UnityEngine;

/// <summary>
/// Keeps mScreenBounds3D, the main camera's view of the play plane z = 0. It sits on the camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraHelper : MonoBehaviour
{
    /// <summary>
    /// The screen's edges on the play plane.
    /// </summary>
    public class ScreenBounds3D
    {
        public float m_Left;
        public float m_Right;
        public float m_Top;
        public float m_Bottom;
        public Bounds m_Bounds;

        /// <summary>
        /// Only x and y are checked: the plane has no depth.
        /// </summary>
        public bool Contains(Vector3 point)
        {
            return point.x >= m_Left && point.x <= m_Right && point.y >= m_Bottom && point.y <= m_Top;
        }
    }

    public static ScreenBounds3D mScreenBounds3D = new ScreenBounds3D();

    void Awake()
    {
        UpdateScreenBounds();
    }

    void Update()
    {
        UpdateScreenBounds();
    }

    void UpdateScreenBounds()
    {
        Vector3 bottomLeft = PointOnPlayPlane(Vector3.zero);
        Vector3 topRight = PointOnPlayPlane(new Vector3(Screen.width, Screen.height, 0f));
        mScreenBounds3D.m_Left = bottomLeft.x;
        mScreenBounds3D.m_Bottom = bottomLeft.y;
        mScreenBounds3D.m_Right = topRight.x;
        mScreenBounds3D.m_Top = topRight.y;
        mScreenBounds3D.m_Bounds = new Bounds((bottomLeft + topRight) * 0.5f, topRight - bottomLeft);
    }

    static Vector3 PointOnPlayPlane(Vector3 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        return ray.GetPoint(-ray.origin.z / ray.direction.z);
    }
}

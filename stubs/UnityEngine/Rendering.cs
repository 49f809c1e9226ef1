// Stand-in for the Unity engine (not Unity's code): rendering is only recorded. Renderers keep
// their state and materials, cameras turn screen points into rays, gizmos draw nothing.
using System;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Mesh : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        readonly System.Collections.Generic.Dictionary<string, object> m_Properties = new System.Collections.Generic.Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
            foreach (var p in source.m_Properties) m_Properties[p.Key] = p.Value;
        }
        public void SetFloat(string propertyName, float value) { m_Properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return m_Properties.TryGetValue(propertyName, out var v) ? (float)v : 0f; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { m_Properties[propertyName + "_ST_Offset"] = offset; }
        public void SetTextureScale(string propertyName, Vector2 scale) { m_Properties[propertyName + "_ST_Scale"] = scale; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] m_Shared = new Material[0];
        [NonSerialized] Material[] m_Instances;

        public Material sharedMaterial
        {
            get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Shared.Clone(); }
            set { m_Shared = (Material[])value.Clone(); m_Instances = null; }
        }
        /// <summary>This renderer's own copies, made on first use.</summary>
        public Material[] materials
        {
            get
            {
                if (m_Instances == null)
                {
                    m_Instances = new Material[m_Shared.Length];
                    for (int i = 0; i < m_Shared.Length; i++)
                        if (m_Shared[i] != null) m_Instances[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
                    m_Shared = (Material[])m_Instances.Clone();
                }
                return (Material[])m_Instances.Clone();
            }
            set { sharedMaterials = value; m_Instances = (Material[])value.Clone(); }
        }
        public Material material
        {
            get { if (m_Shared.Length == 0) m_Shared = new[] { new Material() }; return materials[0]; }
            set { materials = new[] { value }; }
        }
        /// <summary>A unit cube at the transform's scale.</summary>
        public Bounds bounds
        {
            // Unity computes a renderer's bounds from its mesh, including rotation; here the mesh
            // and rotation are ignored.
            get { Vector3 s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Only two points fit, and any other index throws; Unity's LineRenderer has a settable
        /// number of positions.
        /// </summary>
        readonly Vector3[] m_Positions = new Vector3[2];
        [NonSerialized] public float m_StartWidth, m_EndWidth;
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
    }

    public class Light : Behaviour { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Scene.mGameObjects)
                    if (go.InScene && go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        /// <summary>A perspective ray from the camera through a point of the Screen.width x Screen.height screen.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((2f * position.x / Screen.width - 1f) * tan * aspect, (2f * position.y / Screen.height - 1f) * tan, 1f);
            // The ray starts at the camera's position; Unity's starts on the near clipping plane.
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}

// A stand-in for the Unity engine's API: sprites, meshes, the camera and layers. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder: no image.
    /// </summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool enabled = true;
        public Sprite sprite;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];

        /// <summary>
        /// A flat mesh with no renderer needs no normals.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    /// <summary>
    /// An orthographic camera: orthographicSize is half the view's height in world units.
    /// </summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Host.Live(false).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = 2 * orthographicSize / Host.height;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (point.x - Host.width / 2f) * unit, centre.y + (point.y - Host.height / 2f) * unit, centre.z + point.z);
        }
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string>();

        /// <summary>
        /// Each name gets its own layer from 8 on, the same every time it is asked for.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return 8 + names.IndexOf(name);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Transform rectTransform { get { return transform; } }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<System.Action> calls = new List<System.Action>();

            public void AddListener(System.Action call) { calls.Add(call); }
            public void Invoke() { calls.ForEach(call => call()); }

            /// <summary>
            /// The listeners of a copy call the copy's own components.
            /// </summary>
            internal ButtonClickedEvent Copy(Dictionary<Object, Object> copies)
            {
                ButtonClickedEvent copy = new ButtonClickedEvent();
                foreach (System.Action call in calls)
                    copy.AddListener(call.Target is Object target && copies.ContainsKey(target)
                        ? (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), copies[target], call.Method)
                        : call);
                return copy;
            }
        }
    }
}

// Stand-in for the Unity engine: meshes, the renderers that would draw them, and the glyph
// metrics of a font. Nothing is drawn; each holds the values it is given.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];
        private Color[] colorArray = new Color[0];
        private Vector2[] uvArray = new Vector2[0];
        private int[] triangleArray = new int[0];

        public Bounds bounds;

        public int vertexCount
        {
            get { return vertexArray.Length; }
        }

        /// <summary>Arrays go in and out as copies, as in Unity, so a copied mesh shares none.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])vertexArray.Clone(); }
            set { vertexArray = (Vector3[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])colorArray.Clone(); }
            set { colorArray = (Color[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get { return System.Array.ConvertAll(colorArray, c => (Color32)c); }
            set { colorArray = System.Array.ConvertAll(value, c => (Color)c); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvArray.Clone(); }
            set { uvArray = (Vector2[])value.Clone(); }
        }

        /// <summary>Setting the triangles recomputes the bounds from the vertices, as Unity does.</summary>
        public int[] triangles
        {
            get { return (int[])triangleArray.Clone(); }
            set
            {
                triangleArray = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public void MarkDynamic()
        {
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            colorArray = new Color[0];
            uvArray = new Vector2[0];
            triangleArray = new int[0];
            bounds = new Bounds();
        }

        private void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(vertexArray[0], Vector3.zero);
            foreach (Vector3 v in vertexArray)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool useLightProbes = true;
        public float startWidth = 1f;
        public float endWidth = 1f;

        public void SetVertexCount(int count)
        {
            System.Array.Resize(ref positions, count);
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }
    }

    /// <summary>Where one glyph lies in the font texture and on screen, in Unity's older terms.</summary>
    public struct CharacterInfo
    {
        public Rect uv;
        public Rect vert;
        public bool flipped;
        public float width;
    }
}

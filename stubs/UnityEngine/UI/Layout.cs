// Stand-in for the Unity UI module: layout components. No layout is computed here; each holds
// the values it is given.
namespace UnityEngine.UI
{
    public abstract class LayoutGroup : MonoBehaviour
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        private int constraintCountValue = 2;

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;

        /// <summary>At least 1, as in Unity.</summary>
        public int constraintCount
        {
            get { return constraintCountValue; }
            set { constraintCountValue = Mathf.Max(1, value); }
        }
    }

    /// <summary>A size of -1 means the value is not set, as in Unity.</summary>
    public class LayoutElement : MonoBehaviour
    {
        public float minWidth = -1f;
        public float minHeight = -1f;
    }
}

// Stand-in for the Unity UI module: Graphic, Image, RawImage, Text, Mask and GraphicRaycaster.
// Nothing is drawn; each holds the values it is given.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        /// <summary>The alpha the canvas draws this graphic with, on top of its color (set by CrossFadeAlpha).</summary>
        internal float canvasAlpha = 1f;

        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        /// <summary>
        /// Fades the drawn alpha, leaving color as it is, as Unity does. Nothing is drawn, so the
        /// fade ends at once and the target alpha is held.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasAlpha = alpha;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public float fillAmount = 1f;
        public int fillOrigin;
        public bool preserveAspect;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public bool supportRichText = true;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Mask : MonoBehaviour
    {
    }

    /// <summary>Finds nothing: no graphic is drawn, so none is under the pointer.</summary>
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}

// Stand-in for the Unity engine: the immediate-mode GUI, the legacy networking and the quality
// settings. Nothing is drawn and no connection is made; each holds the values it is given.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUI
    {
        /// <summary>The last label's place, text and style, as it would be drawn.</summary>
        public static Rect labelPosition;
        public static string labelText;
        public static GUIStyle labelStyle;

        /// <summary>Nothing is drawn; the label's values are held.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            labelPosition = position;
            labelText = text;
            labelStyle = style;
        }
    }

    public sealed class HostData
    {
    }

    /// <summary>The legacy networking: no host is ever registered or connected here.</summary>
    public class Network
    {
        public static void Disconnect()
        {
        }
    }

    public sealed class MasterServer
    {
        public static void UnregisterHost()
        {
        }
    }

    public sealed class QualitySettings
    {
        public static int masterTextureLimit;
    }
}

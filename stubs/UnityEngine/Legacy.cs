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
        /// <summary>Nothing is drawn.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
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

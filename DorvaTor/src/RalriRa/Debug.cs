/*
 * Forwards log messages, with a fixed prefix, to OnDebug subscribers, and drops them when none are
 * attached.
 */
using NorriFen;

namespace RalriRa
{
    /// <summary>
    /// Bridges unity and dll debugging systems.
    /// </summary>
    public static class Debug
    {
        public delegate void onDebug(string debugString);
        public static event onDebug OnDebug;

        public static void ClearOldListener()
        {
            // Drops every subscriber at once.
            OnDebug = null;
        }

        public static void Log(string debugMessage)
        {
            if (OnDebug != null)
                OnDebug("NorriFen-Debug: " + debugMessage);
        }
    }

}

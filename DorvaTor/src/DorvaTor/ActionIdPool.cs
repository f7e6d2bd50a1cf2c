/*
 * Issues sequential action IDs from 0; each newly built pool becomes the shared static instance.
 */
using System;

namespace DorvaTor {
    [Serializable]
    public class ActionIdPool
    {
        public static ActionIdPool actionIdPool { get; private set; }
        private int actionID = 0;

        public ActionIdPool()
        {
            actionIdPool = this;
            actionID = 0;
        }

        public int GetNextActionID()
        {
            // Post-increment: returns 0, then 1, and so on.
            return actionID++;
        }

        public void ResetActionID()
        {
            actionID = 0;
        }
    }
}

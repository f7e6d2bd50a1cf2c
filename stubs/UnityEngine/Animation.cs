// Stand-in for the Unity engine: Animator. There is no animation controller here: the animator
// holds the parameters the scripts set, and nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>A trigger stays set until it is reset: no state machine consumes it here.</summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }
    }
}

/*
 * Wraps one string, x, which is assigned through the constructor.
 */
using BribeRo;

namespace NorriFen
{
    [System.Serializable]
    public struct SynetroVector3
    {
        public string x;

        public SynetroVector3(string x) 
        {
            this.x = x.ToString();
        }
    }
}

/*
 * Holds a three-part version number and formats it as dotted text, for example "1.4.27".
 */
using UnityEngine;


namespace Battle_Royale
{
    public struct BuildVersion
    {
        public int major;
        public int minor;
        public int revnum;

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", major, minor, revnum);
        }
    }
}

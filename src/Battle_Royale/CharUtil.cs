/*
 * Builds five single-bit masks, 1 through 16, for packing flags into one BitVector32.
 */
using System.Collections.Specialized;
using UnityEngine;

namespace Battle_Royale
{
    internal static class CharUtil
    {
        public static int mGrounded = BitVector32.CreateMask();
        /// <summary>
        /// Each mask doubles the previous one, so these initializers depend on textual order.
        /// </summary>
        public static int mDoJump = BitVector32.CreateMask(mGrounded);
        public static int mShoot = BitVector32.CreateMask(mDoJump);
        public static int mAvtoShoot = BitVector32.CreateMask(mShoot);
        public static int mReload = BitVector32.CreateMask(mAvtoShoot);
    }    
}

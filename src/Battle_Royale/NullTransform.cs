using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Shared placeholder handed to camera targets when a real transform is gone, so callers never
    /// receive null.
    /// </summary>
    public class NullTransform : Transform
    {
        public static Transform Transform = new NullTransform();
    }
}

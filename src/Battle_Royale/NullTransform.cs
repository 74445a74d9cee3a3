using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Shared placeholder handed to camera targets when a real transform is gone, so callers never
    /// receive null. It is the transform of a kept GameObject: a component made with new has no
    /// engine object and would compare equal to null.
    /// </summary>
    public class NullTransform : Transform
    {
        public static Transform Transform;

        static NullTransform()
        {
            Transform = new GameObject("NullTransform").transform;
            DontDestroyOnLoad(Transform.gameObject);
        }
    }
}

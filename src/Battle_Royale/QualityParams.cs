using System;

namespace Battle_Royale
{
    /// <summary>
    /// One quality level: camera far plane, screen size divider and fog scale.
    /// </summary>
    [Serializable]
    public class QualityParams
    {
        public float ViewDistance = 1000f;
        public int ResolutionDivider = 1;
        public float FogScaleFactor = 1f;
    }
}

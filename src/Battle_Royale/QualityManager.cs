/*
 * Chooses one of three serialized quality presets and applies its resolution divider and camera
 * view distance. In the game state the preset follows the Quality setting (2 is HQ, 1 is MQ, any
 * other value is LQ); outside the game HQ is used. OnUpdateQuality is raised only when the applied
 * values change.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class QualityManager : BaseObj
    {
        public EventHandler OnUpdateQuality;

        private Resolution _sourceResolution;

        [SerializeField]
        private QualityParams LQ, MQ, HQ;

        public QualityParams currentQ;

        protected override void OnSpawn()
        {
            // The resolution is captured once, so every division starts from the original size.
            // For example, 1920x1080 with divider 2 gives 960x540, and never a further halving of
            // an already reduced resolution.
            _sourceResolution = Screen.currentResolution;
            UpdateQuality();
        }

        public void UpdateQuality()
        {
            QualityParams res;
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
            {
                switch (Settings.Inst.Quality.Int)
                {
                    case 2:
                        res = HQ;
                        break;
                    case 1:
                        res = MQ;
                        break;
                    default:
                        res = LQ;
                        break;
                }
            }
            else
            {
                res = HQ;
            }

            // Only these two fields are compared. A preset that matches both is treated as already
            // applied, and nothing is set or raised.
            if (res.ViewDistance == currentQ.ViewDistance && res.ResolutionDivider == currentQ.ResolutionDivider)
            {
                return;
            }

            currentQ = res;
            Screen.SetResolution(_sourceResolution.width / currentQ.ResolutionDivider, _sourceResolution.height / currentQ.ResolutionDivider, true);
            Boot.CamMain.Cam.farClipPlane = currentQ.ViewDistance;

            OnUpdateQuality.SafeRaise(this, EventArgs.Empty);
        }
    }
}

/*
 * Counts CheckShow calls in the stored ad_shows setting and, once the count reaches period, shows
 * a non-skippable ad whose callback resets the count to zero. Calls are ignored until the callback
 * handed to Boot.WaitTime at spawn has run.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class PeriodicAdShower : BaseObj
    {
        [SerializeField] private int period = 1;

        private SettingVar adShows;

        private bool isInited;

        protected override void OnSpawn()
        {
            Boot.WaitTime(30f, () =>
            {
                isInited = true;
            });

            adShows = Settings.Inst.AdShows;
        }

        public void CheckShow()
        {
            if (!isInited)
            {
                return;
            }

            adShows.SetInt(adShows.Int + 1);

            if (adShows.Int >= period)
            {
                Boot.AdsManager.ShowNoSkip(() => adShows.SetInt(0));
            }
        }
    }
}

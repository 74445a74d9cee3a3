/*
 * Lazily created singleton that holds the game's persisted settings. Each setting is a SettingVar
 * registered in vars and exposed through a named property. Count and Get(index) walk the settings
 * in construction order, and Reset wipes PlayerPrefs and restores every default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class Settings
    {
        /// <summary>
        /// Created on the first Inst access, which is when every setting is read from PlayerPrefs.
        /// </summary>
        private static Settings instance;

        private List<SettingVar> vars = new List<SettingVar>();

        private Settings()
        {
            // Defaults are strings parsed on read. For example, "2" for quality reads as Int 2,
            // which QualityManager maps to its high preset.
            SettingVar var = new SettingVar("ad_shows", "0");
            vars.Add(var);
            AdShows = var;

            var = new SettingVar("sensitivity", "0.3");
            vars.Add(var);
            Sensitivity = var;
            
            var = new SettingVar("controller", "1");
            vars.Add(var);
            Controller = var;

            var = new SettingVar("sound_volume", "1.0");
            vars.Add(var);
            SoundVolume = var;

            var = new SettingVar("music_volume", "1.0");
            vars.Add(var);
            MusicVolume = var;

            var = new SettingVar("music_active", "1");
            vars.Add(var);
            MusicActive = var;

            var = new SettingVar("quality", "2");
            vars.Add(var);
            Quality = var;
        }

        public static Settings Inst
        {
            get
            {
                if (instance == null)
                {
                    instance = new Settings();
                }
                return instance;
            }
        }

        public int Count
        {
            get
            {
                return vars.Count;
            }
        }

        /// <summary>
        /// Get uses the List indexer, so an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public SettingVar Get(int index)
        {
            return vars[index];
        }

        public SettingVar AdShows
        {
            get;
            private set;
        }  

        public SettingVar Sensitivity
        {
            get;
            private set;
        }

        public SettingVar Controller
        {
            get;
            private set;
        }

        public SettingVar SoundVolume
        {
            get;
            private set;
        }

        public SettingVar MusicVolume
        {
            get;
            private set;
        }

        public SettingVar MusicActive
        {
            get;
            private set;
        }

        public SettingVar Quality
        {
            get;
            private set;
        }

        public void Reset()
        {
            // DeleteAll removes every PlayerPrefs key, not only these settings. The loop then
            // writes each default back, so these keys exist again and each OnChanged fires.
            PlayerPrefs.DeleteAll();

            for (int n = 0; n < vars.Count; n++)
            {
                vars[n].Reset();
            }
        }
    }
}

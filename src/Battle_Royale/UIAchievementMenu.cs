/*
 * Drives the achievement screen. On spawn the menu initialises each line and loads its progress
 * from the saved profile, indexed by achievement type. New points can later be pushed to a line by
 * type or by list position. Each line compares points against the ascending thresholds for its
 * type in the game data. It colours its level markers, fills a bar toward the next threshold and
 * shows a localized title that is redrawn on language change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Battle_Royale
{
    public class UIAchievementMenu : BaseUI
    {
        [SerializeField] private List<UIAchievementsLine> _lines;
        [SerializeField] private Text _title;
        private Localization localization;


        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            for (int i = 0; i < _lines.Count; i++)
            {
                _lines[i].Init();
                // Progress starts from the profile; the cloud copy may update it later.
                _lines[i].SetProgress(Boot.Data.Profile.achievements[(int)_lines[i].type]);
            }
        }

        private void InitLocalization()
        {
            _title.text = localization.Get("achievements");
        }

        public void SetProgress(AchievementType type, int points)
        {
            for (int i = 0; i < _lines.Count; i++)
            {
                // Every line with a matching type is updated, not just the first one.
                if (_lines[i].type == type)
                {
                    _lines[i].SetProgress(points);
                }
            }
        }

        public void SetProgress(int index, int points)
        {
            _lines[index].SetProgress(points);
        }

        private void OnEnable()
        {
            if (Boot.AdsManager != null)
            {
                Boot.AdsManager.HideBanner();
            }
        }
    }

    public class UIAchievementsLine : MonoBehaviour
    {
        public AchievementType type;

        [SerializeField]
        private List<UIAchievementsLvl> _lvls;
        [SerializeField]
        private Image _progress;
        [SerializeField]
        private Text _progressText;
        [SerializeField]
        private Text _achievementTitle;

        private List<AchievementData> _data;

        private Localization localization;
        private int _lvl;
    
        public void Init()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLoclalization;

            // _lvls needs at least as many entries as this list, because each threshold is written
            // into the level with the same index.
            _data = Boot.Data.Game.AchievementsData[type];
            for (int i = 0; i < _data.Count; i++)
            {
                _lvls[i].points.text = _data[i].value.ToString();
            }
        }

        private void InitLoclalization()
        {
            // _lvl is 0 until SetProgress has run, so a language change before then shows the
            // first level's title.
            SetAchievementUiData(_lvl);
        }

        public void SetProgress(int points)
        {
            int lvl = GetLvl(points);
            Debug.Log(type + " // " + lvl);
        
            for (int i = 0; i < _lvls.Count; i++)
            {
                if (lvl > i)
                {
                    _lvls[i].image.color = Color.white;
                }
                else
                {
                    _lvls[i].image.color = Color.black;
                }

            }
        
            // Take thresholds 10, 50 and 100. 30 points gives level 1: marker 0 turns white, the
            // rest black, and the bar shows 30/50, a fill of 0.6. 120 points gives level 3 with
            // all markers white, clamped here to 2, showing 120/100.
            if (lvl == _data.Count)
            {
                lvl--;
            }
        
            _lvl = lvl;
            _progress.fillAmount = (float)points / (float) _data[lvl].value;
            _progressText.text = points + "/" + _data[lvl].value;

        }

        private int GetLvl(int points)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                // Returns the index of the first threshold not yet reached, or the count when all
                // are reached, and updates the title as a side effect.
                if (points < _data[i].value)
                {
                    SetAchievementUiData(i);
                    return i;
                }
            }
        
            SetAchievementUiData(_data.Count);
            return _data.Count;
        }

        private void SetAchievementUiData(int lvl)
        {
            // The past-the-end level that GetLvl returns once every threshold is met is clamped to
            // the last one.
            if (lvl == _data.Count)
            {
                lvl--;
            }

            _achievementTitle.text = string.Format(localization.Get(_lvls[lvl].achievementTitleLocId), _data[lvl].value.ToString());

        }

        [System.Serializable]
        class UIAchievementsLvl
        {
            public Image image;
            public Text points;
            public string achievementTitleLocId;
        }
    
    }
}

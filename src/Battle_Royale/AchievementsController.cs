/*
 * Keeps per-type achievement counters for wins, kills and rounds in the player profile, and
 * creates a social-platform achievement object for each achievement step. Init must run first. It
 * builds three parallel lists in the same order, so a type's position in _types picks out its
 * steps and its limit. It also registers one IAchievement for every step id. SetAchievements
 * raises the profile counter at that same index, saves the profile and sends the new count to the
 * achievements menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Battle_Royale
{
    public class AchievementsController : SocialController
    {
        List<List<AchievementData>> _steps;
        List<int>_limits;
        List<AchievementType> _types;
        IDictionary<string, IAchievement> achievement = new Dictionary<string, IAchievement>();
        public override void Init()
        {
            base.Init();
            var killsLvls = Boot.Data.Game.killAchievementSteps;
            var winsLvls = Boot.Data.Game.winsAchievementSteps;
            var roundsLcs = Boot.Data.Game.roundsAchievementSteps;
            // Each limit is the value of the last step, so no step list may be empty; the order
            // wins, kills, rounds must match _steps and _types.
            _limits = new List<int>() {winsLvls[winsLvls.Count-1].value,killsLvls[killsLvls.Count-1].value,roundsLcs[roundsLcs.Count-1].value};
            _steps = new List<List<AchievementData>>() {winsLvls,killsLvls,roundsLcs};
            _types = new List<AchievementType>() {AchievementType.Wins,AchievementType.Kills, AchievementType.Rounds};
            for (int i = 0; i < _steps.Count; i++)
            {
                for (int j = 0; j < _steps[i].Count; j++)
                {
                    IAchievement ac = Social.CreateAchievement();
                    ac.id = _steps[i][j].id;
                    // Dictionary.Add throws if the same id appears twice across the three step
                    // lists.
                    achievement.Add(ac.id,ac);
                }
            }
        }

        /// <summary>
        /// Returns the first step whose value is at least val. For example, with steps 5, 10 and
        /// 20, val 7 gives the step with value 10, and val 25 gives null.
        /// </summary>
        AchievementData AchievementLevel(AchievementType type, int val)
        {
            var index = _types.IndexOf(type);
            for (int i = 0; i < _steps[index].Count; i++)
            {
                if (val > _steps[index][i].value)continue;
                return _steps[index][i];
            }
            return null;
        }

        public void SetAchievements(AchievementType type)
        {
            // Relies on the profile's achievements array using the same wins, kills, rounds order
            // as _types.
            var num = Boot.Data.Profile.achievements[_types.IndexOf(type)]+1;
            Boot.Data.Profile.achievements[_types.IndexOf(type)] = num;
            Boot.Data.Profile.SaveRequest();
            Boot.Get<UIAchievementMenu>(null).SetProgress(type,num);
            if (Social.localUser.authenticated)
            {
                
            }
        }

        void Result(bool success)
        {
            
        }

        IAchievement getAchievement(string id)
        {
            // The indexer throws KeyNotFoundException for an id that Init did not register.
            return achievement[id];
        }

        private void onReportProgressComplete(bool success)
        {
            Debug.Log("onProcessAuthentication: " + success);
        }
        
    }
}

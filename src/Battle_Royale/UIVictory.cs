/*
 * Victory screen showing the match reward, kills and rating points, with an option to multiply the
 * reward through an ad. Show fills the texts, offers the double button only when Boot.AdsManager
 * reports ready, and starts a three-second freeze on the under button. The double button stores
 * success and fail actions and asks a Java plugin to load a video. handleReward receives the
 * plugin's result string and runs the matching stored action. Either exit button leaves the match
 * if the UI root is still in the Game state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIVictory : BaseUI
    {
        [SerializeField] private Transform container;
        [SerializeField] private Text textReward;
        [SerializeField] private Text textMulti;
        [SerializeField] private ButtonAdvanced btnUnder;
        [SerializeField] private ButtonAdvanced btnDouble;
        [SerializeField] private ButtonAdvanced btnLeave;
        [SerializeField] private Text ratingPoints;
        [SerializeField] private Text killsCounts;


        [Header("Localization")]
        [SerializeField] private Text TextTitle;
        [SerializeField] private Text TextCollect;
        [SerializeField] private Text addRatingTxt;
        [SerializeField] private Text killRatingTxt;

        private Localization localization;

        int currentReward;
        /// <summary>
        /// CountCloseFreeze keeps this false for the first 3 seconds after Show, and only
        /// BtnUnder_OnClick reads it.
        /// </summary>
        bool canClose;

        public Action successAction;
        public Action failAction;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            container.gameObject.SetActive(false);
            btnUnder.OnClick += BtnUnder_OnClick;
            btnDouble.OnClick += BtnDouble_OnClick;
            btnLeave.OnClick += BtnLeave_OnClick;
            // The screen starts hidden; Show activates the root object and the container together.
            gameObject.SetActive(false);
        }

        public void InitLocalization()
        {
            TextTitle.text = localization.Get("youWin");
            TextCollect.text = localization.Get("collect");
            addRatingTxt.text = localization.Get("youGetPoints");
            killRatingTxt.text = localization.Get("youKilled");
        }

        void BtnUnder_OnClick(ButtonAdvanced button)
        {
            // Clicks during the freeze are ignored. This path hides only the container and leaves
            // the root object active.
            if (!canClose)
                return;

            container.gameObject.SetActive(false);
            Debug.Log(Boot.UIRoot.GetMainState + " BtnUnder_OnClick");
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
                Boot.UIRoot.LeaveGame();
        }

        void BtnLeave_OnClick(ButtonAdvanced button)
        {
            // Unlike the under button, leaving is not held back by the freeze.
            gameObject.SetActive(false);
            container.gameObject.SetActive(false);

            Debug.Log(Boot.UIRoot.GetMainState);
            if (Boot.UIRoot.GetMainState == UIRoot.MainState.Game)
                Boot.UIRoot.LeaveGame();
        }

        public void Show(int reward, int kills, int points)
        {
            gameObject.SetActive(true);
            container.gameObject.SetActive(true);
            currentReward = reward;
            textReward.text = currentReward.ToString();
            textMulti.text = "x" + Boot.Data.Game.adRewardMultiplier;
            killsCounts.text = kills.ToString();
            ratingPoints.text = "+" + points;
            btnDouble.gameObject.SetActive(Boot.AdsManager.IsReady());
            btnLeave.gameObject.SetActive(true);
            StartCoroutine(CountCloseFreeze());
        }

        void BtnDouble_OnClick(ButtonAdvanced button)
        {
            // The action is rebuilt on every click. Example: a reward of 100 with multiplier 3
            // shows 300 and adds only the difference, 200.
            successAction = () =>
            {
                RectTransform rtBtnLeave = btnLeave.gameObject.GetComponent<RectTransform>();
                int reward = currentReward * Boot.Data.Game.adRewardMultiplier;
                Boot.Data.AddMoney(reward - currentReward);
                textReward.text = reward.ToString();
                btnDouble.gameObject.SetActive(false);
                btnLeave.gameObject.SetActive(true);
                // With the double button gone, the leave button is re-anchored to the upper-right
                // quarter of its parent and moved to world x = 0.
                rtBtnLeave.anchorMin = new Vector2(0.5F, 0.5F);
                rtBtnLeave.anchorMax = new Vector2(1.0F, 1.0F);
                rtBtnLeave.position = new Vector3(0, rtBtnLeave.position.y, rtBtnLeave.position.z);
            };
            failAction = () => { };
            // The doubled reward is granted when the video reports its result through handleReward.
            using (var pluginClass = new AndroidJavaClass("org.roid.sharp.ILBridge"))
            {
                pluginClass.CallStatic("mediaLoadVideo");
            }
        }

        IEnumerator CountCloseFreeze()
        {
            canClose = false;
            // WaitForSeconds counts scaled time, so a time scale of zero keeps canClose false.
            yield return new WaitForSeconds(3f);
            canClose = true;
        }

        public void doAction(Action action)
        {
            // A null action is logged as an error with the object's name instead of throwing.
            if (action != null)
            {
                action(); // calls the directly assigned method
            }
            else
            {
                Debug.LogError("[*&^%$#@!`] Fucking action is NULL @" + name);
            }
        }
        
        public void handleReward(string isSuccess)
        {
            // Only the exact, case-sensitive string "true" counts as success; any other value runs
            // failAction.
            if (isSuccess.Equals("true"))
            {
                Debug.Log("[*&^%$#@!`] UIVictory->handleReward success");
                doAction(successAction);
            }
            else
            {
                Debug.Log("[*&^%$#@!`] UIVictory->handleReward fail");
                doAction(failAction);
            }
        }
    }
}

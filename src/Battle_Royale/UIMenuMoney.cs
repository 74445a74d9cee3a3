/*
 * Shows the player's money and a rewarded-ad button. The label follows Boot.Data.OnMoneyChanged;
 * after a rewarded ad completes, a free-cash message shows the reward, and its callback starts
 * RewardRoutine, which credits the money and animates the label upward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Battle_Royale
{
    public class UIMenuMoney : BaseUI
    {
        [SerializeField]
        private Text textMoney;

        [SerializeField]
        private ButtonAdvanced adsButton;

        [SerializeField]
        private ButtonAdvanced adsOff;

        [SerializeField]
        private ButtonAdvanced _buttonOpenShop;
        [SerializeField]
        private ButtonAdvanced _btnShop;

        [Header("Localization")]
        [SerializeField]
        private Text FreeCashText;

        private Localization localization;

        private StringFast str = new StringFast(32);

        public ButtonAdvanced ButtonOpenShop
        {
            get
            {
                return this._buttonOpenShop;
            }
        }
        public ButtonAdvanced ButtonShop
        {
            get
            {
                return this._btnShop;
            }
        }

        protected override void OnSpawn()
        {            
            // Shown once at spawn; later changes arrive through OnMoneyChanged.
            this.UpdateMoney();
            Boot.Data.OnMoneyChanged += new ProfileHandler(this.UpdateMoney);
             adsButton.OnClick += OnRewardedAdButtonClick;

            this.localization = Boot.Localization;
            this.localization.OnLanguageChanged += new Localization.LocalizationHandler(this.InitLocalization);

            // The ads-off button starts hidden on every spawn.
            DisableAdsOff();
        }
        public void InitLocalization()
        {
            this.FreeCashText.text = this.localization.Get("freeCash");
        }

        public void DisableAdsOff()
        {
            adsOff.gameObject.SetActive(false);
        }

        private void UpdateMoney()
        {
            // The money value is cast to int for display, so any fractional part is dropped.
            this.textMoney.text = str.S((int)Boot.Data.Profile.money).ToString();
        }

        private void OnRewardedAdButtonClick(ButtonAdvanced btn)
        {
            
            
            Boot.AdsManager.ShowRewarded(delegate ()
            {
                // The amount is read from game data when the ad completes, and the same value is
                // shown in the message and credited.
                int reward = Boot.Data.Game.adRewardMoney;
                Boot.UIRoot.MessageFreeCash.ShowMessage(reward, delegate()
                {
                  StartCoroutine(RewardRoutine(reward, 1, 0.08F));
                });
                
            }, delegate ()
            {
            });
        }


              

        /// <summary>
        /// Credits the reward once at the start, then shows the count rising by step every timeStep.
        /// For example, 100 with step 1 and 0.08s takes about 8 seconds.
        /// </summary>
        IEnumerator RewardRoutine(int reward, int step,float timeStep)
        {
            // The balance is captured before crediting, so the count-up starts from the old amount
            // rather than the new total.
            int temp = 0,money = (int)Boot.Data.Profile.money;
            // Credited before the count-up, so disabling this object mid-routine cannot lose it.
            Boot.Data.AddMoney(reward);

            while (temp < reward)
            {
                temp += step;
                textMoney.text = str.S(money + temp).ToString();

                
                yield return new WaitForSeconds(timeStep);
            }
        }
    }
}

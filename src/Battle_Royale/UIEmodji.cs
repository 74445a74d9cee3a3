using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Emote page: steps through the active emotes of the game data, showing the name and the
    /// price or the owned state. Every step plays the emote on the lobby character through
    /// OnEmodjiChanged; Select keeps an owned one as the profile's emote.
    /// </summary>
    public class UIEmodji : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnPrev;
        [SerializeField]
        private ButtonAdvanced btnNext;
        [SerializeField]
        private ButtonAdvanced btnBuy;
        [SerializeField]
        private ButtonAdvanced btnSelect;
        [SerializeField]
        private Text textName;
        [SerializeField]
        private Text textPrice;
        [SerializeField]
        private GameObject selectedMark;

        [Header("Localization")]
        [SerializeField]
        private Text btnBuyText;

        private Localization localization;
        private List<EmodjiData> items = new List<EmodjiData>();
        private int index;

        public event Action<int> OnEmodjiChanged = delegate { };
        public event Action OnEmodjiSelected = delegate { };

        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnPrev.OnClick += (b) => Step(-1);
            btnNext.OnClick += (b) => Step(1);
            btnBuy.OnClick += (b) => Buy();
            btnSelect.OnClick += (b) =>
            {
                Boot.Data.SetEmodji(items[index].id);
                OnEmodjiSelected();
            };
        }

        public void InitLocalization()
        {
            btnBuyText.text = localization.Get("buy");
        }

        /// <summary>
        /// Called as the page opens: starts at the profile's emote and plays it.
        /// </summary>
        public void OnUpdateInShow()
        {
            ShowProfileEmodji();
            if (items.Count > 0)
                OnEmodjiChanged(items[index].id);
        }

        /// <summary>
        /// Runs after an emote was granted and made the profile's emote.
        /// </summary>
        public void PurchaseCallBack()
        {
            ShowProfileEmodji();
        }

        private void ShowProfileEmodji()
        {
            items = Boot.Data.Game.emodjis.Where(e => e.active).ToList();
            index = Mathf.Max(0, items.FindIndex(e => e.id == Boot.Data.Profile.emodji));
            UpdateView();
        }

        private void Step(int delta)
        {
            if (items.Count == 0)
                return;

            index = (index + delta + items.Count) % items.Count;
            UpdateView();
            OnEmodjiChanged(items[index].id);
        }

        private void UpdateView()
        {
            if (items.Count == 0)
                return;

            var emodji = items[index];
            var owned = Boot.Data.Profile.HasEmodji(emodji.id);
            var inUse = emodji.id == Boot.Data.Profile.emodji;

            textName.text = emodji.name;
            textPrice.text = owned ? string.Empty : GetPrice(emodji);
            btnBuy.gameObject.SetActive(!owned);
            btnSelect.gameObject.SetActive(owned && !inUse);
            selectedMark.SetActive(inUse);
        }

        /// <summary>
        /// A money price wins; an emote without one is a store product.
        /// </summary>
        private string GetPrice(EmodjiData emodji)
        {
            if (emodji.price > 0)
                return ((int)emodji.price).ToString();
            return Boot.Purchaser.GetPrice(emodji.purchase_code);
        }

        /// <summary>
        /// Money goes through the buy confirmation; a store product through the purchaser, which
        /// grants it and calls PurchaseCallBack.
        /// </summary>
        private void Buy()
        {
            var emodji = items[index];
            if (emodji.price > 0)
            {
                Boot.Game.TryBuy(emodji.price, emodji.name, () =>
                {
                    Boot.Data.Profile.AddEmodji(emodji.id);
                    Boot.Data.SetEmodji(emodji.id);
                    PurchaseCallBack();
                });
            }
            else
            {
                Boot.Purchaser.BuyProductID(emodji.purchase_code);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Emote page: one row per active emote of the game data, named after the emote and showing
    /// its price or owned state. Tapping a row plays that emote on the lobby character through
    /// OnEmodjiChanged; Buy gets it, and Select keeps an owned one as the profile's emote.
    /// </summary>
    public class UIEmodji : BaseUI
    {
        [SerializeField]
        private Transform rows;
        [SerializeField]
        private ButtonAdvanced btnBuy;
        [SerializeField]
        private ButtonAdvanced btnSelect;
        [SerializeField]
        private Text textName;

        [Header("Localization")]
        [SerializeField]
        private Text btnBuyText;

        private Localization localization;
        private List<EmodjiData> items;
        private readonly List<Text> rowTexts = new List<Text>();
        private int index;

        public event Action<int> OnEmodjiChanged = delegate { };
        public event Action OnEmodjiSelected = delegate { };

        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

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
            if (items != null)
                UpdateView();
        }

        /// <summary>
        /// Called as the page opens: starts at the profile's emote and plays it.
        /// </summary>
        public void OnUpdateInShow()
        {
            ShowProfileEmodji();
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
            if (items == null)
            {
                items = Boot.Data.Game.emodjis.Where(e => e.active).ToList();
                for (int i = 0; i < items.Count; i++)
                    rowTexts.Add(AddRow(items[i].name, i));
            }
            index = Mathf.Max(0, items.FindIndex(e => e.id == Boot.Data.Profile.emodji));
            UpdateView();
        }

        private Text AddRow(string name, int i)
        {
            var row = new GameObject(name);
            row.transform.SetParent(rows, false);
            row.AddComponent<ButtonAdvanced>().OnClick += (b) => Choose(i);
            return row.AddComponent<Text>();
        }

        private void Choose(int i)
        {
            index = i;
            UpdateView();
            OnEmodjiChanged(items[index].id);
        }

        private void UpdateView()
        {
            for (int i = 0; i < items.Count; i++)
                rowTexts[i].text = items[i].name + " " + GetState(items[i]);

            var owned = Boot.Data.Profile.HasEmodji(items[index].id);
            textName.text = items[index].name;
            btnBuy.gameObject.SetActive(!owned);
            btnSelect.gameObject.SetActive(owned && items[index].id != Boot.Data.Profile.emodji);
        }

        /// <summary>
        /// A money price wins; an emote without one is a store product.
        /// </summary>
        private string GetState(EmodjiData emodji)
        {
            if (emodji.id == Boot.Data.Profile.emodji)
                return localization.Get("inUse");
            if (Boot.Data.Profile.HasEmodji(emodji.id))
                return localization.Get("owned");
            if (emodji.price > 0)
                return ((int)emodji.price).ToString();
            return Boot.Purchaser.GetPrice(emodji.purchase_code);
        }

        /// <summary>
        /// Money goes through the buy confirmation; a store product through the purchaser (the
        /// view is redrawn after it, as it may grant at once).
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
                UpdateView();
            }
        }
    }
}

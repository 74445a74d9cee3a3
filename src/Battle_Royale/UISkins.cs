using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Skin page: steps through the shop skins of the game data (hidden ones left out), showing
    /// the name and the price or the owned state. Every step shows the skin on the lobby
    /// character through OnSkinChanged; an owned one is kept by Select or Back.
    /// </summary>
    public class UISkins : BaseUI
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
        private List<SkinData> items;
        private int index;

        public event Action<string> OnSkinChanged = delegate { };
        public event Action OnSkinSelected = delegate { };

        private SkinData Current
        {
            get { return items[index]; }
        }

        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnPrev.OnClick += (b) => Step(-1);
            btnNext.OnClick += (b) => Step(1);
            btnBuy.OnClick += (b) => Buy();
            btnSelect.OnClick += (b) => OnSkinSelected();
        }

        public void InitLocalization()
        {
            btnBuyText.text = localization.Get("buy");
        }

        protected override void OnShow()
        {
            ShowProfileSkin();
        }

        /// <summary>
        /// Leaving the page keeps the skin shown if it is owned; otherwise the saved one comes
        /// back on the lobby character.
        /// </summary>
        public void SelectedSkin()
        {
            if (items != null && Boot.Data.Profile.HasSkin(Current.name))
                Boot.Data.SetSkin(Current.name);

            OnSkinChanged(Boot.Data.Profile.skin);
        }

        /// <summary>
        /// Runs after a skin was granted and made the profile's skin.
        /// </summary>
        public void PurchaseCallBack()
        {
            ShowProfileSkin();
            OnSkinChanged(Boot.Data.Profile.skin);
        }

        private void ShowProfileSkin()
        {
            items = Boot.Data.Game.skins.Where(s => !s.hidden).ToList();
            index = Mathf.Max(0, items.FindIndex(s => s.name == Boot.Data.Profile.skin));
            UpdateView();
        }

        private void Step(int delta)
        {
            index = (index + delta + items.Count) % items.Count;
            UpdateView();
            OnSkinChanged(Current.name);
        }

        private void UpdateView()
        {
            var skin = Current;
            var owned = Boot.Data.Profile.HasSkin(skin.name);
            var inUse = skin.name == Boot.Data.Profile.skin;

            textName.text = skin.name;
            textPrice.text = owned ? string.Empty : GetPrice(skin);
            btnBuy.gameObject.SetActive(!owned);
            btnSelect.gameObject.SetActive(owned && !inUse);
            selectedMark.SetActive(inUse);
        }

        private string GetPrice(SkinData skin)
        {
            switch (skin.purchaseType)
            {
                case SkinData.PurchaseType.InGameCurrency:
                    return ((int)skin.price).ToString();
                case SkinData.PurchaseType.IAP:
                    return Boot.Purchaser.GetPrice(skin.purchase_code);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Goes the way the skin's data says: money through the buy confirmation, a store product
        /// through the purchaser (which grants it and calls PurchaseCallBack), a rewarded ad, or
        /// the promo / social page.
        /// </summary>
        private void Buy()
        {
            var skin = Current;
            switch (skin.purchaseType)
            {
                case SkinData.PurchaseType.InGameCurrency:
                    Boot.Game.TryBuy(skin.price, skin.name, () => Grant(skin.name));
                    break;
                case SkinData.PurchaseType.IAP:
                    Boot.Purchaser.BuyProductID(skin.purchase_code);
                    break;
                case SkinData.PurchaseType.ADS:
                    Boot.AdsManager.ShowRewarded(() => Grant(skin.name), () => { });
                    break;
                default:
                    Application.OpenURL(skin.adsSkinData.url);
                    Grant(skin.name);
                    break;
            }
        }

        private void Grant(string skinName)
        {
            Boot.Data.Profile.AddSkin(skinName);
            Boot.Data.SetSkin(skinName);
            PurchaseCallBack();
        }
    }
}

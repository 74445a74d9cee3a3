using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Skin page: one row per shop skin of the game data (hidden ones left out), named after the
    /// skin and showing its price or owned state. Tapping a row shows that skin on the lobby
    /// character through OnSkinChanged; Buy gets it the way its data says, and an owned one is
    /// kept by Select or Back.
    /// </summary>
    public class UISkins : BaseUI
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
        private List<SkinData> items;
        private readonly List<Text> rowTexts = new List<Text>();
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

            btnBuy.OnClick += (b) => Buy();
            btnSelect.OnClick += (b) => OnSkinSelected();
        }

        public void InitLocalization()
        {
            btnBuyText.text = localization.Get("buy");
            if (items != null)
                UpdateView();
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
            if (items == null)
            {
                items = Boot.Data.Game.skins.Where(s => !s.hidden).ToList();
                for (int i = 0; i < items.Count; i++)
                    rowTexts.Add(AddRow(items[i].name, i));
            }
            index = Mathf.Max(0, items.FindIndex(s => s.name == Boot.Data.Profile.skin));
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
            OnSkinChanged(Current.name);
        }

        private void UpdateView()
        {
            for (int i = 0; i < items.Count; i++)
                rowTexts[i].text = items[i].name + " " + GetState(items[i]);

            var owned = Boot.Data.Profile.HasSkin(Current.name);
            textName.text = Current.name;
            btnBuy.gameObject.SetActive(!owned);
            btnSelect.gameObject.SetActive(owned && Current.name != Boot.Data.Profile.skin);
        }

        private string GetState(SkinData skin)
        {
            if (skin.name == Boot.Data.Profile.skin)
                return localization.Get("inUse");
            if (Boot.Data.Profile.HasSkin(skin.name))
                return localization.Get("owned");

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
        /// through the purchaser (the view is redrawn after it, as it may grant at once), a
        /// rewarded ad, or the promo / social page.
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
                    UpdateView();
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

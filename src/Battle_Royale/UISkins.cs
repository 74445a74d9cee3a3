using System;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Skin page: one row per shop skin of the game data (hidden ones left out), named after the
    /// skin and showing its price or owned state. Tapping a row shows that skin on the lobby
    /// character through OnSkinChanged; Buy gets it the way its data says, and an owned one is
    /// kept by Select or Back.
    /// </summary>
    public class UISkins : UIShopItems<SkinData>
    {
        public event Action<string> OnSkinChanged = delegate { };
        public event Action OnSkinSelected = delegate { };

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
            ShowInUse(Boot.Data.Game.skins.Where(s => !s.hidden));
        }

        protected override string NameOf(SkinData skin) { return skin.name; }

        protected override bool IsOwned(SkinData skin) { return Boot.Data.Profile.HasSkin(skin.name); }

        protected override bool IsInUse(SkinData skin) { return skin.name == Boot.Data.Profile.skin; }

        protected override void OnChosen(SkinData skin) { OnSkinChanged(skin.name); }

        protected override void Select() { OnSkinSelected(); }

        protected override string PriceOf(SkinData skin)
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
        /// through the purchaser (the view is redrawn after it, as it may grant at once), a
        /// rewarded ad, or the promo / social page.
        /// </summary>
        protected override void Buy()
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

using System;
using System.Linq;

namespace Battle_Royale
{
    /// <summary>
    /// Emote page: one row per active emote of the game data, named after the emote and showing
    /// its price or owned state. Tapping a row plays that emote on the lobby character through
    /// OnEmodjiChanged; Buy gets it, and Select keeps an owned one as the profile's emote.
    /// </summary>
    public class UIEmodji : UIShopItems<EmodjiData>
    {
        public event Action<int> OnEmodjiChanged = delegate { };
        public event Action OnEmodjiSelected = delegate { };

        /// <summary>
        /// Called as the page opens: starts at the profile's emote and plays it.
        /// </summary>
        public void OnUpdateInShow()
        {
            ShowProfileEmodji();
            OnEmodjiChanged(Current.id);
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
            ShowInUse(Boot.Data.Game.emodjis.Where(e => e.active));
        }

        protected override string NameOf(EmodjiData emodji) { return emodji.name; }

        protected override bool IsOwned(EmodjiData emodji) { return Boot.Data.Profile.HasEmodji(emodji.id); }

        protected override bool IsInUse(EmodjiData emodji) { return emodji.id == Boot.Data.Profile.emodji; }

        protected override void OnChosen(EmodjiData emodji) { OnEmodjiChanged(emodji.id); }

        protected override void Select()
        {
            Boot.Data.SetEmodji(Current.id);
            OnEmodjiSelected();
        }

        /// <summary>
        /// A money price wins; an emote without one is a store product.
        /// </summary>
        protected override string PriceOf(EmodjiData emodji)
        {
            if (emodji.price > 0)
                return ((int)emodji.price).ToString();
            return Boot.Purchaser.GetPrice(emodji.purchase_code);
        }

        /// <summary>
        /// Money goes through the buy confirmation; a store product through the purchaser (the
        /// view is redrawn after it, as it may grant at once).
        /// </summary>
        protected override void Buy()
        {
            var emodji = Current;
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

/*
 * Concrete pages say how each item is named, priced and judged owned or in use; this base keeps
 * the item list, the chosen index and one Text per row. The first ShowInUse copies the items and
 * builds the rows, and each later call only moves the index. Choose and InitLocalization redraw
 * through UpdateView. The list is fixed after that first call, so items added to the data later
 * get no row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// A shop page of the lobby: one row per item, named after it and showing its price or owned
    /// state. Tapping a row chooses that item; Buy and Select act on the chosen one.
    /// </summary>
    public abstract class UIShopItems<T> : BaseUI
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

        protected Localization localization;
        protected List<T> items;
        private readonly List<Text> rowTexts = new List<Text>();
        /// <summary>
        /// Position of the chosen item in items, read by Current; items stays null until ShowInUse,
        /// which is why InitLocalization checks it before redrawing.
        /// </summary>
        private int index;

        protected T Current
        {
            get { return items[index]; }
        }

        protected abstract string NameOf(T item);
        protected abstract bool IsOwned(T item);
        protected abstract bool IsInUse(T item);
        protected abstract string PriceOf(T item);
        protected abstract void OnChosen(T item);
        protected abstract void Buy();
        protected abstract void Select();

        protected override void OnSpawn()
        {
            base.OnSpawn();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnBuy.OnClick += (b) => Buy();
            btnSelect.OnClick += (b) => Select();
        }

        public void InitLocalization()
        {
            btnBuyText.text = localization.Get("buy");
            if (items != null)
                UpdateView();
        }

        /// <summary>
        /// Builds the rows the first time, then starts at the item in use.
        /// </summary>
        protected void ShowInUse(IEnumerable<T> shopItems)
        {
            if (items == null)
            {
                items = shopItems.ToList();
                for (int i = 0; i < items.Count; i++)
                    rowTexts.Add(AddRow(NameOf(items[i]), i));
            }
            // FindIndex gives -1 when no item is in use, and Max turns that into 0, so the first
            // row is chosen.
            index = Mathf.Max(0, items.FindIndex(IsInUse));
            UpdateView();
        }

        private Text AddRow(string name, int i)
        {
            var row = new GameObject(name);
            row.transform.SetParent(rows, false);
            // Each AddRow call captures its own i, so each row chooses its own item, e.g. the
            // third row calls Choose(2).
            row.AddComponent<ButtonAdvanced>().OnClick += (b) => Choose(i);
            return row.AddComponent<Text>();
        }

        private void Choose(int i)
        {
            index = i;
            UpdateView();
            // UpdateView runs first, so the page already shows the new item when the subclass
            // reacts to it.
            OnChosen(Current);
        }

        protected void UpdateView()
        {
            for (int i = 0; i < items.Count; i++)
                rowTexts[i].text = NameOf(items[i]) + " " + GetState(items[i]);

            var owned = IsOwned(Current);
            textName.text = NameOf(Current);
            btnBuy.gameObject.SetActive(!owned);
            // Buy shows only for an item not owned, and Select only for an owned one not in use,
            // so the item in use shows neither button.
            btnSelect.gameObject.SetActive(owned && !IsInUse(Current));
        }

        /// <summary>
        /// In use outranks owned, and owned outranks the price, e.g. the equipped item reads inUse
        /// even though it is also owned.
        /// </summary>
        private string GetState(T item)
        {
            if (IsInUse(item))
                return localization.Get("inUse");
            if (IsOwned(item))
                return localization.Get("owned");
            return PriceOf(item);
        }
    }
}

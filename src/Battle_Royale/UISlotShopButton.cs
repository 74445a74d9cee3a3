/*
 * Sets up one shop slot. A positive price shows the lock layer with that price, and clicking the
 * buy button calls buyCallback with the slot index.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UISlotShopButton : BaseUI
	{
		[SerializeField] GameObject LockLayer;
		[SerializeField] Text PriceText;
		[SerializeField] ButtonAdvanced BuyButton;

		public void Init(int price, int idx, Action<int> buyCallback)
		{
			if (price > 0)
			{
				LockLayer.gameObject.SetActive(true);
				PriceText.text = price.ToString();
			}
			else if(LockLayer != null)
			{
				LockLayer.gameObject.SetActive(false);
			}

			// Each Init call adds another handler, and handlers added by earlier calls stay
			// subscribed.
			BuyButton.OnClick += (ButtonAdvanced btn) => 
			{
				buyCallback(idx);
			};
		}

		public void Unlock()
		{
			LockLayer.SetActive(false);
		}
	}
}

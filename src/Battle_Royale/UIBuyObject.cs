/*
 * Buy button for one store product: shows the product's price on the label and starts a purchase
 * of that product id when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale {
	public class UIBuyObject : MonoBehaviour {

		[SerializeField]
		private string productId;

		[SerializeField]
		private Text priceView;

		private ButtonAdvanced btn;
	

		void Awake () {
			btn = GetComponent<ButtonAdvanced>();
		}

		/// <summary>
		/// Runs after Awake, so btn is already fetched when the click handler is attached.
		/// </summary>
		void Start () {
			priceView.text = Boot.Purchaser.GetPrice(productId);
			btn.OnClick += (b) => 
			{
				Boot.Purchaser.BuyProductID(productId);
			};
		}
	}

}

/*
 * Shop panel whose sale button plays a rewarded ad and, on success, hides _panel and shows
 * _panelAfterSale. After each click the button stays disabled for three seconds so repeated taps
 * cannot start several ads. Labels are localized on language change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Battle_Royale {
	
	public class UICashShop : BaseUI {

		[Header("Localization")]
		[SerializeField] private Text adsAlert;
		[SerializeField] private Text saleLabelText;

		[SerializeField]
		private GameObject _adsPanel;

		[SerializeField]
		private ButtonAdvanced _saleBtn;

		[SerializeField]
		private Text _saleBtnText;

		[SerializeField]
		private GameObject _panel;

		[SerializeField]
		private GameObject _panelAfterSale;

		private Localization localization;

		/// <summary>
		/// Unity stops a coroutine when its object is disabled, so re-enabling the button here
		/// keeps it from staying stuck off if the panel closes during the three-second wait.
		/// </summary>
		private void OnEnable()
		{
			_saleBtn.interactable = true;
		}

		protected override void OnSpawn ()
		{
			base.OnSpawn ();
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;

			_saleBtn.interactable = false;

			_saleBtn.gameObject.SetActive(false);

			_panel.SetActive(false);
			_panelAfterSale.SetActive(true);

			_saleBtn.OnClick += (b) =>
			{
			 	_saleBtn.interactable = false;
				StartCoroutine(waitAndEnableButton ());
				// The first callback runs when the reward is granted; the second, for a failed or
				// skipped ad, does nothing.
				Boot.AdsManager.ShowRewarded(() => 
				{
					_panel.SetActive(false);
					_panelAfterSale.SetActive(true);
				},
				()=> {});
			};
		}

		private IEnumerator waitAndEnableButton()
		{
			yield return new WaitForSeconds(3f);
			_saleBtn.interactable = true;
		}

		public void InitLocalization()
		{
			adsAlert.text = localization.Get("adsOffAlert");
			_saleBtnText.text = localization.Get ("shop_sale_get");
		}
	}
}

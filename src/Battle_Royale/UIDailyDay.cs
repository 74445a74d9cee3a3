/*
 * Sets the look of one day cell in the daily reward strip. In the future state the icon and
 * overlay are tinted black; in the current state the highlight shows. In the past state the
 * overlay is white, with an optional check mark.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale {

	public class UIDailyDay : MonoBehaviour {

		[SerializeField]
		private Image _icon;

		[SerializeField]
		private GameObject _now;	

		[SerializeField]
		private Image _after;	
		
		[SerializeField]
		private GameObject _afterCheck;
		

		[SerializeField]
		private Text _description;

        public void SetDescription(int val)
        {
			_description.text = val.ToString();
        }

		public void SetAfter()
		{
			_now.SetActive(false);
			_after.gameObject.SetActive(true);
			_after.color = new Color(0, 0, 0, 1);
			_icon.color = new Color(0, 0, 0, 1);
			_afterCheck.SetActive(false);
		}

		public void SetNow()
		{
			_now.SetActive(true);
			_after.gameObject.SetActive(false);
			_icon.color = new Color(1, 1, 1, 1);
			_afterCheck.SetActive(false);
		}
		/// <summary>
		/// withCheck false marks the current day as waiting for its time: it is styled as past but
		/// has no check.
		/// </summary>
		public void SetBefore(bool withCheck = true)
		{
			_now.SetActive(false);
			_after.gameObject.SetActive(true);
			_after.color = new Color(1, 1, 1, 1);
			_icon.color = new Color(1, 1, 1, 1);
			_afterCheck.SetActive(withCheck);
		}
	}

}

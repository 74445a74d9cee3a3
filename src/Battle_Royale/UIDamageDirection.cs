/*
 * Damage direction indicator that restarts its animation and turns the pivot to face the incoming
 * hit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale {
	
	public class UIDamageDirection : BaseUI {

		[SerializeField]
		private Transform pivot;

		[SerializeField]
		private Image image;

		private Animation anim;

		private void Awake()
		{
			anim = GetComponent<Animation>();
		}

		private void OnEnable()
		{
			image.color = new Color(255, 255, 255, 0);
		}

		/// <summary>
		/// Stop followed by Play restarts the animation from its start even if a hit is already
		/// playing. The angle is in degrees around the screen's Z axis.
		/// </summary>
		public void Damage(float angle)
		{
			anim.Stop();
			anim.Play();
			var pivotRect = pivot.GetComponent<RectTransform>();
			pivotRect.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		}
	}

}

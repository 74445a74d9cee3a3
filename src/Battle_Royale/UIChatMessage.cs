/*
 * Pooled chat line that holds a Text component and sets or clears its message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale {
	
	public class UIChatMessage : BaseObj {

		private Text _text;

		/// <summary>
		/// Value 16 is reported to the base class as this object's PreSpawn.
		/// </summary>
		public override int PreSpawn{
			get{ return 16; }
		}

		protected override void OnSpawn ()
		{
			base.OnSpawn ();
			
			_text = GetComponent<Text>();
		}

		protected override void OnDespawn ()
		{
			base.OnDespawn ();

			// Emptied on despawn so a reused instance never shows an old message.
			_text.text = string.Empty;
		}

		public void SetMessage(string message)
		{
			_text.text = message;
		}
	}

}

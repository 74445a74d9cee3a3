/*
 * Holds the menu's back button and exposes it read-only through BtnBack.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIMenuBack : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnBack;

        public  ButtonAdvanced BtnBack
        {
            get
            {
                return this.btnBack;
            }
        }

		void Awake()
		{
		}  
    }
}

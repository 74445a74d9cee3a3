using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Game mode picker shown over the main page after Play; UIRoot wires the buttons.
    /// </summary>
    public class UIGameModes : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnBattleGround;
        [SerializeField]
        private ButtonAdvanced btnSquad;
        [SerializeField]
        private ButtonAdvanced btnZombies;

        public ButtonAdvanced BtnBattleGround
        {
            get { return btnBattleGround; }
        }

        public ButtonAdvanced BtnSquad
        {
            get { return btnSquad; }
        }

        public ButtonAdvanced BtnZombies
        {
            get { return btnZombies; }
        }
    }
}

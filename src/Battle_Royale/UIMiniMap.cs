/*
 * Draws the player and the shrinking zone on a scrollable minimap. ActiveMap toggles tracking and
 * targets the vehicle transform if the player is driving, otherwise the character. It then places
 * both icons and scrolls the content toward the player icon. While tracking is on, Update moves
 * the player icon from world X/Z each frame and resizes the ring icon from the zone radius.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMiniMap : BaseUI
    {
        
        [SerializeField]
        private Image minimapImage;

        [SerializeField]
        private RectTransform personIcon;

        [SerializeField]
        private RectTransform battleRingIcon;

        [SerializeField]
        private RectTransform zeroCoord;
        [SerializeField]
        private RectTransform ViewPort;
        [SerializeField]
        private RectTransform Content;
        /// <summary>
        /// Factors from world units to minimap units on each axis. The person factors also place
        /// the ring centre, so player and ring share one mapping.
        /// </summary>
        [SerializeField]
        private float ScalePersonIconModX;
        [SerializeField]
        private float ScalePersonIconModZ;

        /// <summary>
        /// Factors that turn the zone radius into the ring icon's width and height.
        /// </summary>
        [SerializeField]
        private float ScaleBattleRingModX;
        [SerializeField]
        private float ScaleBattleRingModZ;

        [SerializeField]
        private ButtonAdvanced _btnUnpause;
        [Header("Localization")]
        [SerializeField]
        private Text PersonIconText;

        Localization localization;

        public ButtonAdvanced BtnUnpause {
            get {
                return _btnUnpause;
            }
        }

        private Vector2 PersonPosXZ;
        private bool active = false;
        private Transform _target;
        private StageController stageController;

        void Update () {

            if (!active) {
                return;
            }

            // World X maps to the icon's x and world Z to its y. For example, with both factors at
            // 0.5, a player at x=100, z=40 sits at (50, 20).
            personIcon.anchoredPosition = new Vector2(_target.transform.position.x * ScalePersonIconModX, _target.transform.position.z * ScalePersonIconModZ);
            // The ring size follows ZRadius, so a shrinking zone shrinks the icon.
            battleRingIcon.sizeDelta = new Vector2(stageController.ZRadius * ScaleBattleRingModX, stageController.ZRadius * ScaleBattleRingModZ);
        }

        public void InitLocalization()
        {
            PersonIconText.text = localization.Get ("you");
        }

        protected override void OnSpawn ()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        public void ActiveMap()
        {
            // Each call flips tracking, so calls alternately start and stop Update's work. The
            // target and icon positions are set again either way.
            active = !active;
            stageController = Boot.Stager;
            if (Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null) {
                _target = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Transform;
            } else {
                _target = Boot.NetGame.SelfPlayer.Character.transform;
            }
            // ZCenter is two-dimensional and its y is used against world Z, with the person
            // factors applied.
            battleRingIcon.anchoredPosition = new Vector2(stageController.ZCenter.x * ScalePersonIconModX, stageController.ZCenter.y * ScalePersonIconModZ);
            personIcon.anchoredPosition = new Vector2(_target.transform.position.x * ScalePersonIconModX, _target.transform.position.z * ScalePersonIconModZ);
            // Moves zeroCoord onto the player icon so that zeroCoord's anchored position gives the
            // player's offset inside Content.
            zeroCoord.position = personIcon.position;
            // Offsets Content by the negated player offset plus half the viewport size, to bring
            // the player icon into view.
            Content.anchoredPosition = new Vector2(-zeroCoord.anchoredPosition.x + ViewPort.rect.size.x/2,
                                                   -zeroCoord.anchoredPosition.y - ViewPort.rect.size.y/2);
        }
    }

}

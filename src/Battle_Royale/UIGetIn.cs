using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Get-in button of one vehicle, shown while the local character stands by it and the
    /// vehicle is free. Pressing it starts the hack (one at a time); the hack puts the character
    /// in on success, and after a failure the button can be pressed again.
    /// </summary>
    public class UIGetIn : BaseUI
    {
        [SerializeField]
        private ButtonAdvanced btnGetIn;

        private IVehicle vehicle;

        protected override void OnSpawn()
        {
            base.OnSpawn();
            btnGetIn.OnClick += OnBtnGetIn;
        }

        protected override void OnDespawn()
        {
            btnGetIn.OnClick -= OnBtnGetIn;
        }

        /// <summary>
        /// Null detaches the button from its vehicle; a detached button does nothing.
        /// </summary>
        public void SetVehicle(IVehicle val)
        {
            vehicle = val;
        }

        private void OnBtnGetIn(ButtonAdvanced btn)
        {
            if (vehicle == null || !vehicle.LackChar || !Boot.BrakeManager.CanStartHack())
                return;

            Boot.BrakeManager.Start(vehicle);
        }
    }
}

/*
 * Caches the BaseVehicleController on the same GameObject in Awake; RequireComponent makes sure
 * one is present.
 */
namespace Battle_Royale
{
    using UnityEngine;

    [RequireComponent(typeof (BaseVehicleController))]
    public class CarUserControl : MonoBehaviour
    {
        private BaseVehicleController m_Car;

        private void Awake()
        {
            m_Car = GetComponent<BaseVehicleController>();
        }
    }
}

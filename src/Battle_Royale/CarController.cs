/*
 * Declares a car controller that adds nothing to BaseVehicleController.
 */
namespace Battle_Royale
{
	using UnityEngine;


	public class CarController : BaseVehicleController
	{

	}
}

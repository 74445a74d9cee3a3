/*
 * Declares an empty subclass of the base vehicle controller, adding no behavior of its own.
 */
namespace Battle_Royale
{
	using UnityEngine;

	public class APCController : BaseVehicleController
	{
		
	}
}

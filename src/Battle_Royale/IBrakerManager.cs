/*
 * Vehicle hack manager; UIGetIn checks CanStartHack before it calls Start.
 */
namespace Battle_Royale
{
	public interface IBrakerManager
	{
		BrakerData GetBrakeData(VehicleType type, int lvl);
		bool CanStartHack();
		bool Start(IVehicle vehicle);
		void ResetHack();
	}
}

/*
 * Anything that supplies orbit camera settings; IVehicle extends it.
 */
namespace Battle_Royale
{
    public interface ICameraHolder
    {
        ICameraConfig GetConfig();
    }
}

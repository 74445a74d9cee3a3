/*
 * The vehicle kinds, numbered zero to three in declaration order.
 */
namespace Battle_Royale
{
    public enum VehicleType
    {
        Baggy,
        Apc,
        Jeep,
        Tank
    }
}

/*
 * Modes kept in WeaponData.mode, numbered zero to four in declaration order.
 */
namespace Battle_Royale
{
    public enum WeaponMode
    {
        Melee,
        Firearm,
        Tank,
        APC,
        JeepMachineGun
    }
}

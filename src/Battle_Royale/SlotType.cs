namespace Battle_Royale
{
    /// <summary>
    /// The nine player slots; the value is the index in PlayerData.slots and each start slot is
    /// named after its type. Unknown means no slot.
    /// </summary>
    public enum SlotType
    {
        Unknown = -1,
        Empty = 0,
        Melees,
        Pistols,
        Shotguns,
        Automatics,
        Snipers,
        Tank,
        APC,
        JeepMachineGun
    }
}

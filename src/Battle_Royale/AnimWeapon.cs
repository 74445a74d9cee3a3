namespace Battle_Royale
{
    /// <summary>
    /// Value of the animator parameter WeaponType_int.
    /// </summary>
    public enum AnimWeapon
    {
        NoWeapon,
        Pistol,
        Rifle,
        Melee
    }
}

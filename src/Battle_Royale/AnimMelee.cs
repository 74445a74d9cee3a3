namespace Battle_Royale
{
    /// <summary>
    /// Value of the animator parameter MeleeType_int.
    /// </summary>
    public enum AnimMelee
    {
        None,
        OneHanded,
        TwoHanded
    }
}

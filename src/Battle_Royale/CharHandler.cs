namespace Battle_Royale
{
    /// <summary>
    /// killer is the owner id of a human killer, the view id of a bot killer, or -1.
    /// </summary>
    public delegate void CharHandler(Character character, int killer);
}

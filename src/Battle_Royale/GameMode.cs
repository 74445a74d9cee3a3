namespace Battle_Royale
{
    /// <summary>
    /// Sent as an int in the room properties, so the order is part of the room filter.
    /// </summary>
    public enum GameMode
    {
        PlayAlone,
        Group,
        Zombies
    }
}

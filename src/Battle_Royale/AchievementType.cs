namespace Battle_Royale
{
    /// <summary>
    /// The value is the index in the profile achievements list.
    /// </summary>
    public enum AchievementType
    {
        Wins,
        Kills,
        Rounds
    }
}

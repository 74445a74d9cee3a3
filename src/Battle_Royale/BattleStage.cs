namespace Battle_Royale
{
    /// <summary>
    /// Stages in the order a match runs through them; NetGame compares them with &lt;, and
    /// StageController sends them as int.
    /// </summary>
    public enum BattleStage
    {
        Unknown,
        Created,
        Wait,
        Countdown,
        Battle,
        Leaders,
        Ended
    }
}

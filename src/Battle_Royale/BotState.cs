namespace Battle_Royale
{
    /// <summary>
    /// Disabled is the state of every player that is not a driven bot.
    /// </summary>
    public enum BotState
    {
        Disabled,
        Lobby,
        InCar,
        Heli,
        HeliDropped,
        GoToNode,
        Attack,
        LookAround,
        Defence,
        Fall,
        Dead
    }
}

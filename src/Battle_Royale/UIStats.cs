namespace Battle_Royale
{
    /// <summary>
    /// Debug statistics overlay. UIRoot creates it hidden and nothing shows it.
    /// </summary>
    public class UIStats : BaseUI
    {
    }
}

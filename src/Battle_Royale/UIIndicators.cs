namespace Battle_Royale
{
    /// <summary>
    /// In-game layer that holds the world indicators, such as each vehicle's get-in button.
    /// </summary>
    public class UIIndicators : BaseUI
    {
    }
}

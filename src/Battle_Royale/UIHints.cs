using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Empty screen, kept only as a BaseUI.
    /// </summary>
    public class UIHints : BaseUI
    {
    }
}

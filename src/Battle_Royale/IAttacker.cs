using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// The one who dealt damage; OwnerId names a human killer, ViewId a bot.
    /// </summary>
    public interface IAttacker
    {
        Transform transform { get; }
        int GroupID { get; }
        bool IsBot { get; }
        int OwnerId { get; }
        int ViewId { get; }
        Vector3 Pos { get; }
    }
}

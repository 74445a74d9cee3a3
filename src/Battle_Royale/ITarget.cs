using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Something a weapon or a ramming vehicle can hit: a character or a vehicle.
    /// </summary>
    public interface ITarget
    {
        Transform transform { get; }
        int ViewId { get; }
        bool IsBot { get; }
        TargetType Type { get; }
        bool IsDead { get; }
        bool IsHostile { get; }
        int MaxHealth { get; }

        void TakeDamage(IAttacker attacker, int damage);
        void Point(Character charWhoAim);
        bool CanBeAttacked(Character character);
    }
}

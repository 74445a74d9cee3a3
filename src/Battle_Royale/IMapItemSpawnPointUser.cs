/*
 * Lets a spawn point ask whether this object may trigger it.
 */
namespace Battle_Royale
{
    public interface IMapItemSpawnPointUser
    {
        bool IsCanTriggerSpawnPoint();
    }
}

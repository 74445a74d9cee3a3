/*
 * Writes the default map, or the map at an index, into a Boot.StartDesc.
 */
namespace Battle_Royale
{
    public interface IMapsConfig
    {
        void Initialize();
        void FillDefaultMap(Boot.StartDesc desc);
        void FillMap(Boot.StartDesc desc, int index);
    }
}

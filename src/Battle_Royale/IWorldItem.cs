using System.Collections.Generic;

namespace Battle_Royale
{
    /// <summary>
    /// A networked pile of items that characters pick from (map item or drop).
    /// </summary>
    public interface IWorldItem
    {
        List<ItemData> Data { get; }
        int ViewId { get; }

        void NetWorldItemData(int[] raw);
    }
}

// Stand-in for Photon's ExitGames.Client.Photon types (Hashtable, OperationResponse; see README.md).
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                return TryGetValue(key, out var value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }

    /// <summary>
    /// This stub's OperationResponse carries no fields, unlike Photon's, which holds OperationCode,
    /// ReturnCode and Parameters.
    /// </summary>
    public class OperationResponse
    {
    }
}

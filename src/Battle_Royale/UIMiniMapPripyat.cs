/*
 * Inherits all minimap behaviour from UIMiniMap and adds nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMiniMapPripyat : UIMiniMap
    {
        
    }
}

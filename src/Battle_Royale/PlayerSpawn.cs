/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class PlayerSpawn : MonoBehaviour
    {
    }
}

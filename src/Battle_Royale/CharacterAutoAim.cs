/*
 * Implements ICharacterAutoAim with an UpdateAim that returns at once, so auto-aim does nothing.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CharacterAutoAim : ICharacterAutoAim
    {
        public CharacterAutoAim()
        {
        }

        public void UpdateAim()
        {
            return;
        }
    }
}

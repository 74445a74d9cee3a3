/*
 * Jacket component handled through BaseObj that exposes its serialized view object through View.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CharacterJacket : BaseObj
    {
        [SerializeField]
        private GameObject _view;

        public override int PreSpawn { get { return 8; } }

        public GameObject View { get { return _view; } }
    }
}

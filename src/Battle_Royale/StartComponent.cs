/*
 * Toggles between two images, showing the on or off one and hiding the other. ID is a public
 * inspector value that this class does not read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class StartComponent : MonoBehaviour
    {

        [SerializeField]
        private Image off;
        [SerializeField]
        private Image on;

        [SerializeField]
        public int ID;

        public void SwitchOff()
        {
            off.gameObject.SetActive(true);
            on.gameObject.SetActive(false);
        }

        public void SwitchOn()
        {
            off.gameObject.SetActive(false);
            on.gameObject.SetActive(true);
        }
    }
}

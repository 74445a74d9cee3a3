/*
 * Shows one of two objects according to a Toggle's state, matching the starting value in Start and
 * then following every change.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleHandler : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private GameObject active;
        [SerializeField]
        private GameObject notActive;

        private void Start()
        {
            // Applied once first, because onValueChanged fires only on later changes.
            SetIndicator(toggle.isOn);

            toggle.onValueChanged.AddListener((val) =>
            {
                SetIndicator(val);
            });
        }

        private void SetIndicator(bool val)
        {
            active.SetActive(val);
            notActive.SetActive(!val);
        }
    }
}

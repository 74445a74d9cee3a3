using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Health bar over a character or vehicle: health and jacket as bar fills (0 to 1), the
    /// owner's name, and the health colour (blue for allies, red for enemies).
    /// </summary>
    public class UIEnemyEx : BaseUI
    {
        [SerializeField]
        private Image progressHealth;
        [SerializeField]
        private Image progressJacket;
        [SerializeField]
        private Text textName;

        public void SetHealth(float val)
        {
            progressHealth.fillAmount = Mathf.Clamp01(val);
        }

        public void SetJacketHealth(float val)
        {
            progressJacket.fillAmount = Mathf.Clamp01(val);
        }

        public void SetName(string val)
        {
            textName.text = val;
        }

        public void SetProgressColor(Color color)
        {
            progressHealth.color = color;
        }
    }
}

/*
 * Collects a star rating through a row of star buttons plus a send button. Clicking a star
 * switches every star off, then switches on all stars up to and including the clicked one, chosen
 * by its StartComponent ID. The send button unsubscribes the language handler and destroys the
 * dialog. Escape only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBoxRateUsLow : BaseUI
    {

        [SerializeField]
        private Text title;
        
        [SerializeField]
        private ButtonAdvanced btnSend;

        /// <summary>
        /// Star buttons in order, with index 0 as the first star. Each needs a StartComponent. IDs
        /// 0 to 3 light entries 0 to 3, so those IDs need at least four entries.
        /// </summary>
        [SerializeField]
        private ButtonAdvanced[] _buttons;

        [Header("Localization")]
        [SerializeField]
        private Text btnSendText;

        private Localization localization;

        protected override void OnSpawn ()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            btnSend.OnClick += BtnYes_OnClick;
            for (int i = 0; i < _buttons.Length; i++) {
                _buttons [i].OnClick += BtnStar_OnClick;
            }
            InitLocalization();
        }

        private void BtnStar_OnClick(ButtonAdvanced btn)
        {
            // Resetting every star first means a lower click after a higher one leaves no extra
            // stars lit.
            for (int i = 0; i < _buttons.Length; i++) {
                _buttons [i].GetComponent<StartComponent> ().SwitchOff ();
            }
            var componen = btn.gameObject.GetComponent<StartComponent> ();
            // Stars fill cumulatively: clicking the star whose ID is 2 lights indices 0, 1 and 2.
            // An ID outside 0–3 leaves every star off after the reset above.
            switch (componen.ID) {
            case 0:
                    _buttons [0].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                break;
            case 1:
                    _buttons [0].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                    _buttons [1].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                break;
            case 2:
                    _buttons [0].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                    _buttons [1].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                    _buttons [2].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                break;
            case 3:
                    _buttons [0].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                    _buttons [1].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                    _buttons [2].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                    _buttons [3].gameObject.GetComponent<StartComponent> ().SwitchOn ();
                break;
            default:
                break;
            }
        }

        public void InitLocalization()
        {
            // The null checks let a prefab leave out the send label or the title.
            if (btnSendText != null) {
                btnSendText.text = localization.Get ("rate_us_btn_send");
            }
            if(title != null){
                title.text = localization.Get ("rate_us_msg_title");
            }
        }

        public void ShowQuestion ()
        {
            btnSend.gameObject.SetActive (true);
            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            HandleClick();
        }

        private void HandleClick()
        {
            // Removes the handler before destroying, so Localization won't call InitLocalization
            // on a destroyed object.
            localization.OnLanguageChanged -= InitLocalization;
            Destroy (this.gameObject);
        }

        public void Close()
        {
            gameObject.SetActive (false);
        }

        private void Update () {
            if (Input.GetKeyUp (KeyCode.Escape)) {
                Close();
            }
        }
    }
}

/*
 * Presents the license consent window with localized texts, a button that opens an external
 * license document and an accept button. Accepting shows the checkmark right away. After one
 * second it stores the acceptance flag in PlayerPrefs, hides the window and calls StartAction on
 * the main UI.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Battle_Royale
{
    public class UIMessageBoxLicense : BaseUI
    {

        [SerializeField]
        private Button accept;
        [SerializeField]
        private Button link;
        [SerializeField]
        private GameObject checkboxAccept;
        [SerializeField]
        private Text mainText;
        [SerializeField]
        private Text secondaryText;
        [SerializeField]
        private Text acceptBtnText;

        private Localization localization;

        private void Awake()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += this.OnUpdateLocalization;
            // Fills the texts once in Awake; later language changes refresh them through the
            // subscription above.
            OnUpdateLocalization ();
            accept.onClick.AddListener (CloseWindow);
            link.onClick.AddListener(() =>
            {
                Application.OpenURL ("https://docs.example/document/license");
            });
        }

        private void CloseWindow()
        {
            checkboxAccept.gameObject.SetActive(true);
            // The one-second delay keeps the checkmark on screen before the window closes.
            Boot.WaitTime(1f, () =>
            {
                // PlayerPrefs keeps this flag across sessions, so the stored value 1 records
                // consent persistently.
                PlayerPrefs.SetInt ("LicenseAccept", 1);
                gameObject.SetActive (false);
                Boot.Get<UIMain> ().StartAction ();
            });
        }

        void OnUpdateLocalization ()
        {
            mainText.text = localization.Get("license_consent");
            secondaryText.text = localization.Get ("license_consent_secondary");
            acceptBtnText.text = localization.Get ("license_consent_accept");
        }
    }

}

/*
 * Shows a waiting panel that checks a condition at a fixed interval until it holds. StartTrier
 * activates the panel, shows the given message or the localized default, and schedules the first
 * check. Each failed check schedules another. The first check that passes clears the coroutine,
 * runs the success action and hides the panel. Cancel stops the pending wait and hides the panel
 * without running the success action.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIOperationLoader : BaseUI
    {

        /// <summary>
        /// Returns true once the awaited operation is done.
        /// </summary>
        public delegate bool NextTryCondition ();
        
        [System.Serializable]
        public class UIOperationLoaderSettings
        {
            /// <summary>
            /// Seconds between checks.
            /// </summary>
            public float nextTryTime;
            public NextTryCondition nextTryActionCondition;
            public System.Action succesAction;
            public string message;
        }

        private UIOperationLoaderSettings _settings;

        private Coroutine nextTryCoroutine;

        [SerializeField]
        private ButtonAdvanced cancelButton;

        [SerializeField]
        private Text messageText;
        /// <summary>
        /// Set only in InitLocalization and shown when the settings carry no message of their own.
        /// </summary>
        private string defaultMessage;

        [SerializeField]
        private Text cancelButtonText;

        Localization localization;

        protected override void OnSpawn ()
        {
            Deactivate ();
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            cancelButton.OnClick += delegate {
                // Stops the pending wait through Boot.Instance, so the next check never fires and
                // the success action is skipped.
                Boot.Instance.StopCoroutine(nextTryCoroutine);
                nextTryCoroutine = null;
                Deactivate();
            };


        }

        private void InitLocalization(){
            cancelButtonText.text = localization.Get ("cancel_button");
            defaultMessage = localization.Get ("operation_loader_default_message");
        }

        public void StartTrier(UIOperationLoaderSettings settings)
        {
            Activate ();
            _settings = settings;
            if (string.IsNullOrEmpty (_settings.message)) {
                messageText.text = defaultMessage;
            } else {
                messageText.text = _settings.message;
            }
            SetNextTry (_settings.nextTryTime);
        }

        private void SetNextTry(float time)
        {
            // A failed check schedules a new wait, and nextTryCoroutine always points at the
            // latest one, so cancel stops the wait that is currently pending.
            nextTryCoroutine = Boot.WaitTime (_settings.nextTryTime, () => { 
                if (_settings.nextTryActionCondition ()) {
                    nextTryCoroutine = null;
                    _settings.succesAction ();
                    Deactivate ();
                } else {
                    SetNextTry(time);
                }
            });
        }
    }
}

/*
 * Displays the player's HUD: health and armour bars with percentages, the medkit count and a
 * medkit cooldown. Pressing the medkit button heals only when the character is not in a vehicle.
 * The heal's completion callback starts TimeProc, which disables the button and counts down
 * timeCDMedkits seconds on screen. Init stops that countdown and resets the medkit state. The
 * record, preview and discard buttons are hidden at spawn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

namespace Battle_Royale
{
    public class UIPlayer : BaseUI
    {

        [SerializeField]
        private Image _imageJacketEnabled;

        [SerializeField]
        private Image _imageJacketDisabled;

        [SerializeField]
        private Image _imageJacketHealth;

        [SerializeField]
        private Image imageHealth;

        [SerializeField]
        private Image medKitDisabled;

        [SerializeField]
        private ButtonAdvanced btnMedkit;
        
        [SerializeField]
        private ButtonAdvanced _btnRecord;
        
        [SerializeField]
        private ButtonAdvanced _btnPreview;

        [SerializeField]
        private ButtonAdvanced _btnDiscard;

        [SerializeField]
        private Flush _flush;
        
        [SerializeField]
        private Text textMedkits;
        
        [SerializeField]
        private Text textTimeCDMedkits;
        
        [SerializeField]
        private Text healthPercentText;

        [SerializeField]
        private Text jacketPercentText;

        /// <summary>
        /// Cooldown length in whole seconds after a heal.
        /// </summary>
        [SerializeField]
        private int timeCDMedkits;

        private StringFast str = new StringFast (32);

        /// <summary>
        /// True while the countdown runs; TimeProc keeps looping until it turns false.
        /// </summary>
        private bool cdMedkits;

        private bool _isRecord;

        public ButtonAdvanced BtnMedkit {
            get {
                return btnMedkit;
            }
        }

        public ButtonAdvanced BtnRecord {
            get {
                return _btnRecord;
            }
        }

        protected override void OnSpawn ()
        {
            SetMedkits(0);
            SetHealth (1f);

            btnMedkit.OnDown += b=> UseMedKit();

            _btnRecord.gameObject.SetActive (false);
            _btnPreview.gameObject.SetActive (false);
            _btnDiscard.gameObject.SetActive (false);

        }

        private void OnDisable()
        {
            _isRecord = false;
        }

        private void OnPreview()
        {
        }

        private void OnDiscard()
        {
        }

        private void OnRecord()
        {
            // Toggles recording and shows the flush overlay only while recording is on.
            _isRecord = !_isRecord;
            _flush.gameObject.SetActive (_isRecord);
        }
        
        #region ClientDataView

        public void Init()
        {
            // Stopping by name works because UseMedKit's callback starts TimeProc with the same
            // string name; Unity's string-based StopCoroutine stops only coroutines started that
            // way.
            StopCoroutine("TimeProc");
            cdMedkits = false;
            textTimeCDMedkits.gameObject.SetActive(false);
            btnMedkit.enabled = true;
            SetMedkits(0);
        }

        public void SetZombiMode()
        {
            btnMedkit.enabled = false;
            
        }

        public void SetMedkits(int val)
        {
            // With zero medkits the button is hidden and the disabled icon is shown in its place.
            textMedkits.text = str.S (val).ToString ();
            btnMedkit.gameObject.SetActive(val != 0);
            medKitDisabled.gameObject.SetActive (val == 0);
        }

        public void SetJaket(float normilizedVal)
        {
            _imageJacketHealth.fillAmount = normilizedVal;
            // For example, 0.456 shows 46%. Unlike SetHealth, the value is not clamped before the
            // percentage is computed.
            jacketPercentText.text = Math.Round(normilizedVal * 100).ToString() + "%";
        }
        

        public void SetHealth(float val)
        {
            imageHealth.fillAmount = Mathf.Clamp01(val);
            // Both the bar and the text are clamped. For example, 1.2 gives a full bar and 100%,
            // and 0.456 gives 46%.
            healthPercentText.text = Mathf.Round (Mathf.Clamp01 (val) * 100).ToString () + "%";
        }

        #endregion
        
        private void UseMedKit()
        {
            // Healing is skipped entirely while the character is in a vehicle.
            if(Boot.NetGame.SelfPlayer.Character.ActiveVehicle == null)
            {
                // The cooldown starts from Heal's callback, not at the moment of the press.
                Boot.NetGame.SelfPlayer.Character.Heal (() => StartCoroutine("TimeProc"));
            }
        }
        
        IEnumerator TimeProc()
        {
            int t = timeCDMedkits;

            textTimeCDMedkits.text = str.S (t).ToString ();

            textTimeCDMedkits.gameObject.SetActive(true);
            cdMedkits = true;
            btnMedkit.enabled = false;
            // One WaitForSeconds is reused for every tick instead of creating a new one each
            // second.
            var h = new WaitForSeconds(1);
            // Each pass waits one second, then decrements. With timeCDMedkits at 3 the label reads
            // 3, 2, 1. At 0 the label is hidden, the button re-enabled and the loop ends. Init can
            // also end the countdown early.
            while (cdMedkits)
            {
                yield return h;
                t--;
                if (t <=0)
                {
                    cdMedkits = false;
                    textTimeCDMedkits.gameObject.SetActive(false);
                    btnMedkit.enabled = true;
                }
                textTimeCDMedkits.text = t.ToString();
            }
        }

        public void UpdateJacketIco(bool enable)
        {
            // Exactly one of the enabled and disabled jacket icons is visible.
            _imageJacketEnabled.gameObject.SetActive (enable);
            _imageJacketDisabled.gameObject.SetActive (!enable);
        }

    }

}

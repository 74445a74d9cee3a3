/*
 * Plays a timed hack animation: StartHack runs a coroutine that fills a progress image over the
 * given time, shows a fail marker for one second when the attempt failed, resets the view and then
 * calls the supplied callback. ResetHack stops a running animation early and resets the view
 * without calling the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Battle_Royale
{
    public class UIMenuHack : BaseUI
    {
        [SerializeField]
        private Image _progress;

        [SerializeField]
        private Transform _animatorFail;

        [SerializeField]
        private Animator _animatorProcess;

        private Coroutine _current;
       
        public void StartHack(bool isSuccess, float time, System.Action animationDone)
        {
            _current = StartCoroutine(ProcessHack(isSuccess, time, animationDone));
        }

        protected override void OnSpawn()
        {
            Reset();
        }

        public void InitLocalization()
        {
        }


        IEnumerator ProcessHack(bool isSuccess, float _time,System.Action animationDone)
        {
            if (_animatorFail != null)
            {
                _animatorFail.gameObject.SetActive(false);
            }

            if(_animatorProcess != null)
            {
                _animatorProcess.enabled = true;
            }

            float _timeStart = Time.time;
            float _timePerc = 0;
            // The fraction is elapsed time over _time: with _time 2, the bar is half full after 1
            // second and the loop ends on the first frame at or past 2 seconds.
            while (_timePerc < 1)
            {
                _timePerc = (Time.time - _timeStart) / _time;

                if(_progress != null)
                {
                    _progress.fillAmount = _timePerc;
                }

                yield return null;
            }

            if (isSuccess == false)
            {
                if (_animatorFail != null)
                {
                    _animatorFail.gameObject.SetActive(true);
                }

                // The fail marker stays visible for this second before the view resets and the
                // callback runs.
                yield return new WaitForSeconds(1);

                if (_animatorFail != null)
                {
                    _animatorFail.gameObject.SetActive(false);
                }
            }

            Reset();

            if(animationDone != null)
            {
                animationDone();
            }

            // Cleared so ResetHack does nothing once the animation has finished.
            _current = null;

        }

        /// <summary>
        /// Returns the view to idle: empty bar, fail marker hidden, process animator off.
        /// </summary>
        void Reset()
        {
            _progress.fillAmount = 0;
            _animatorFail.gameObject.SetActive(false);
            _animatorProcess.enabled = false;

        }

        public void ResetHack()
        {
            if(_current != null)
            {
                StopCoroutine(_current);
                Reset();
                
            }

        }



    }
}

/*
 * Animates a four-piece crosshair. Scale pushes the top, bottom, left and right images outward and
 * then back, shaped by an animation curve, and SetColor tints all four red or white. The pulse
 * runs as a coroutine guarded by a flag, so calls made while it runs are ignored rather than
 * stacked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class ReticleScale : MonoBehaviour, IReticleScale
    {

        /// <summary>
        /// This is the length in seconds of each of the two phases, not a rate: factor is elapsed
        /// time divided by it. With 0.2, a full pulse lasts about 0.4 seconds.
        /// </summary>
        [SerializeField] float speed = 0.2f;

        [SerializeField] Image elementTop;
        [SerializeField] Image elementBottom;
        [SerializeField] Image elementLeft;
        [SerializeField] Image elementRight;
        [SerializeField] AnimationCurve _curve;
        [SerializeField] float scaleCoeff = 1;

        bool _active;
        bool currentColor;


        public void Scale()
        {
            if (!_active)
            {
                StartCoroutine(ChangeScale());
            }
        }

        IEnumerator ChangeScale()
        {
            _active = true;
            var time = Time.time;
            float factor = 0;

            // The starting positions are saved so the pieces can be snapped back exactly at the
            // end, because the per-frame offsets below add up and need not cancel.
            Vector3 topPos = elementTop.transform.localPosition;
            Vector3 botPos = elementBottom.transform.localPosition;
            Vector3 rightPos = elementRight.transform.localPosition;
            Vector3 leftPos = elementLeft.transform.localPosition;
            float coeff;

            while (factor < 1)
            {
                factor = (Time.time - time) / speed;
                // The offset is added every frame rather than set, so the total spread grows with
                // the frame count. With speed 0.2, a frame 0.1 seconds in evaluates the curve at
                // 0.5.
                coeff = _curve.Evaluate(factor) * scaleCoeff;
                elementTop.transform.localPosition += new Vector3(0, coeff, 0);
                elementBottom.transform.localPosition += new Vector3(0, -coeff, 0);
                elementRight.transform.localPosition += new Vector3(coeff, 0, 0);
                elementLeft.transform.localPosition += new Vector3(-coeff, 0, 0);
                yield return null;
            }

            time = Time.time;
            factor = 0;

            while (factor < 1)
            {
                factor = (Time.time - time) / speed;
                coeff = _curve.Evaluate(factor) * scaleCoeff;
                elementTop.transform.localPosition += new Vector3(0, -coeff, 0);
                elementBottom.transform.localPosition += new Vector3(0, coeff, 0);
                elementRight.transform.localPosition += new Vector3(-coeff, 0, 0);
                elementLeft.transform.localPosition += new Vector3(coeff, 0, 0);
                yield return null;
            }

            elementTop.transform.localPosition = topPos;
            elementBottom.transform.localPosition = botPos;
            elementRight.transform.localPosition = rightPos;
            elementLeft.transform.localPosition = leftPos;

            _active = false;

        }

        internal void SetColor(bool isRed)
        {
            // currentColor starts false, so calls with false made before any call with true leave
            // the images in their authored color.
            if (currentColor != isRed)
            {
                currentColor = isRed;

                var color = isRed ? Color.red : Color.white;
                elementTop.color = color;
                elementBottom.color = color;
                elementLeft.color = color;
                elementRight.color = color;
            }
        }
    }
}

using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    /// <summary>
    /// On-screen move stick: the finger's offset from where it landed, scaled by radius and
    /// clamped to length 1, is the Input; Val is its length. Every change raises StickChanged.
    /// </summary>
    public class UIStick : BaseUI, IPointerDownHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform knob;

        [SerializeField]
        private float radius = 100f;

        private Vector2 origin;
        private Vector2 input;
        private NetGame netGame;

        public event EventHandler StickChanged;

        public Vector2 Input
        {
            get { return input; }
        }

        public float Val
        {
            get { return input.magnitude; }
        }

        /// <summary>
        /// A lost connection releases the stick, so nothing keeps moving after it.
        /// </summary>
        public void SetDependencies(NetGame _netGame)
        {
            netGame = _netGame;
            netGame.Disconnected += (s, e) => Release();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            origin = eventData.pressPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            SetInput(Vector2.ClampMagnitude((eventData.position - origin) / radius, 1f));
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Release();
        }

        /// <summary>
        /// The stick hides on pause and when the match ends; a held finger must not carry over.
        /// </summary>
        private void OnDisable()
        {
            Release();
        }

        private void Release()
        {
            if (input != Vector2.zero)
                SetInput(Vector2.zero);
        }

        private void SetInput(Vector2 val)
        {
            input = val;
            knob.anchoredPosition = input * radius;
            StickChanged.SafeRaise(this, EventArgs.Empty);
        }
    }
}

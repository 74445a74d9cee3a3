/*
 * Button that re-raises pointer click, down, up, enter and exit as events that carry the button
 * itself, and tracks whether it is pressed. Each handler ignores input while the button is not
 * interactable, except the release of a press that is still held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class ButtonAdvanced : Button
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event ButtonHandler OnClick = (_) => { };
        public event ButtonHandler OnDown = (_) => { };
        public event ButtonHandler OnUp = (_) => { };
        public event ButtonHandler OnEnter = (_) => { };
        public event ButtonHandler OnExit = (_) => { };

        /// <summary>
        /// Set on a press and cleared only when that press is released.
        /// </summary>
        public bool IsDown { get; private set; }

        public override void OnPointerClick(PointerEventData e)
        {
            if (!interactable) return;

            base.OnPointerClick(e);
            OnClick(this);
        }

        public override void OnPointerDown(PointerEventData e)
        {
            if (!interactable) return;

            base.OnPointerDown(e);
            IsDown = true;
            OnDown(this);
        }

        public override void OnPointerUp(PointerEventData e)
        {
            // A press that began while interactable still ends here.
            if (!interactable && !IsDown) return;

            base.OnPointerUp(e);
            // A release with no tracked press raises no OnUp, although the base handler has
            // already run.
            if (!IsDown) return;

            IsDown = false;
            OnUp(this);
        }

        public override void OnPointerEnter(PointerEventData e)
        {
            if (!interactable) return;

            base.OnPointerEnter(e);
            OnEnter(this);
        }

        public override void OnPointerExit(PointerEventData e)
        {
            if (!interactable) return;

            base.OnPointerExit(e);
            OnExit(this);
        }
    }
}

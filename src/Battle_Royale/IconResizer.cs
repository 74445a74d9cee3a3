/*
 * Shrinks a target and a group of rect transforms while a ButtonAdvanced is held, and restores
 * them on release. If the pointer leaves the button during a hold, the size is restored, and
 * re-entering shrinks them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class IconResizer : MonoBehaviour
    {
        [SerializeField]
        private ButtonAdvanced button;
        [SerializeField]
        private RectTransform target;
        [SerializeField]
        private List<RectTransform> targetGroup;

        /// <summary>
        /// Mirrors the press from OnDown and OnUp, so the enter and exit handlers know whether a
        /// hold is in progress.
        /// </summary>
        private bool isDown;

        [SerializeField]
        private Vector3 upSizeScale = new Vector3(1, 1, 1);
        [SerializeField]
        private Vector3 downSizeScale = new Vector3(0.95f, 0.95f, 0.95f);

        private void Start()
        {
            this.button.OnUp += (_) =>
            {
                this.isDown = false;
                this.target.localScale = upSizeScale;
                ResizeTargetGroup(upSizeScale);
            };

            this.button.OnDown += (_) =>
            {
                this.isDown = true;
                this.target.localScale = downSizeScale;
                ResizeTargetGroup(downSizeScale);
            };

            // Example: a press scales to 0.95, exit returns to 1, re-entering goes back to 0.95,
            // and release sets 1.
            this.button.OnEnter += (_) =>
            {
                if (this.isDown)
                {
                    this.target.localScale = downSizeScale;
                    ResizeTargetGroup(downSizeScale);
                }
            };

            this.button.OnExit += (_) =>
            {
                if (this.isDown)
                {
                    this.target.localScale = upSizeScale;
                    ResizeTargetGroup(upSizeScale);
                }
            };
        }

        private void ResizeTargetGroup(Vector3 size)
        {
            foreach (var i in this.targetGroup)
            {
                i.localScale = size;
            }
        }
    }
}

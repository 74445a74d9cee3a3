using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Rig layout is root, then pivot, then camera, each parented to the next.
    /// </summary>
    public abstract class PivotBasedCameraRig : AbstractTargetFollower
    {
        // This script is designed to be placed on the root object of a camera rig,
        // comprising 3 gameobjects, each parented to the next:

        // 	Camera Rig
        // 		Pivot
        // 			Camera

        protected Transform m_Cam;                  // the transform of the camera
        protected Transform m_Pivot;                // the point at which the camera pivots around
        protected Vector3 m_LastTargetPosition;


        protected PivotBasedCameraRig()
		{
		}

        protected virtual void Awake()
        {
            // Requires a Camera somewhere under the rig; the pivot is taken as that camera's
            // direct parent, so the hierarchy must match.
            m_Cam = GetComponentInChildren<Camera>().transform;
            m_Pivot = m_Cam.parent;
        }
    }
}

/*
 * Provides two ICameraConfig implementations: a ScriptableObject asset whose values are set in the
 * inspector, and a null object that returns zero or false for everything. Consumers such as
 * CameraOrbit read pivot height, slot offset, angle limits, smoothing and collision settings
 * through the interface.
 */
namespace Battle_Royale
{
	using UnityEngine;



	public class NullCameraConfig : ICameraConfig
	{
		/// <summary>
		/// A shared instance. With it in CameraOrbit, the equal zero horizontal bounds leave yaw
		/// unclamped, vertical clamps to 0, and SmoothTurning 0 makes each Slerp step 0, so the
		/// rotation never changes.
		/// </summary>
		public static ICameraConfig NullCamConfig = new NullCameraConfig();

		public float PivotHeight
		{
			get { return 0f; }
		}

		public float SlotOffset
		{
			get { return 0f; }
		}

		public float StartHorizontal
		{
			get { return 0f; }
		}

		public float StartVertical
		{
			get { return 0f; }
		}

		public Vector2 RangeVertical
		{
			get { return Vector2.zero; }
		}

		public Vector2 RangeHorizontal
		{
			get { return Vector2.zero; }
		}

		public float SmoothTurning
		{
			get { return 0f; }
		}

		public float ClipMoveTime
		{
			get { return 0f; }
		}

		public float ReturnTime
		{
			get { return 0f; }
		}

		public float SphereCast
		{
			get { return 0f; }
		}

		public float ClosestDistance
		{
			get { return 0f; }
		}

		public bool AttachToFollow
		{
			get { return false; }
		}

		public LayerMask IgnoreLayers
		{
			// The int 0 converts to an empty LayerMask. CameraOrbit inverts the mask, so its
			// collision queries then test every layer.
			get { return 0; }
		}

		public Vector3 CameraOffset
		{
			get { return Vector3.zero; }
		} 
		public Vector3 SlotPosition
		{
			get { return Vector3.zero; }
		}
	}
	

	public class CameraConfig : ScriptableObject, ICameraConfig
	{

		/// <summary>
		/// The defaults place the pivot 4 units above the target and the camera 7 units behind the
		/// pivot.
		/// </summary>
		[SerializeField] private float _pivotHeight = 4f;
		[SerializeField] private float slotOffset = 7f;
		[SerializeField] private float startHorizontal = 0f;
		[SerializeField] private float startVertical = -20f;

		/// <summary>
		/// Pitch limits in degrees; CameraOrbit clamps vertical into x..y, here -70 to 30.
		/// </summary>
		[SerializeField]
		private Vector2 rangeVertical = new Vector2(-70, 30f);

		/// <summary>
		/// Equal x and y, as in this default of (0, 0), make CameraOrbit leave yaw unclamped rather
		/// than pin it.
		/// </summary>
		[SerializeField]
		private Vector2 _rangeHorizontal = new Vector2(0f, 0f);

		[SerializeField]
		private float smoothTurning = 10f;

		/// <summary>
		/// clipMoveTime is the SmoothDamp time used when the camera is pulled in toward the pivot,
		/// and returnTime is used when it eases back out.
		/// </summary>
		[SerializeField] private float clipMoveTime = 0.05f;
		[SerializeField] private float returnTime = 0.2f;
		[SerializeField] private float sphereCast = 0.1f;
		[SerializeField] private float closestDistance = 0.5f;
		[SerializeField] private bool attachToFollow = false;

		[SerializeField] private LayerMask ignoreLayers;

		[SerializeField] private Vector3 cameraOffset = Vector3.zero;

		[SerializeField] private Vector3 slotPosition = Vector3.zero;

		public float PivotHeight
		{
			get { return _pivotHeight; }
		}

		public float SlotOffset
		{
			get { return slotOffset; }
		}

		public float StartHorizontal
		{
			get { return startHorizontal; }
		}

		public float StartVertical
		{
			get { return startVertical; }
		}

		public Vector2 RangeVertical
		{
			get { return rangeVertical; }
		}

		public Vector2 RangeHorizontal
		{
			get { return _rangeHorizontal; }
		}

		public float SmoothTurning
		{
			get { return smoothTurning; }
		}

		public float ClipMoveTime
		{
			get { return clipMoveTime; }
		}

		public float ReturnTime
		{
			get { return returnTime; }
		}

		public float SphereCast
		{
			get { return sphereCast; }
		}

		public float ClosestDistance
		{
			get { return closestDistance; }
		}

		public bool AttachToFollow
		{
			get { return attachToFollow; }
		}

		public LayerMask IgnoreLayers
		{
			get { return ignoreLayers; }
		}

		public Vector3 CameraOffset
		{
			get { return cameraOffset; }
		}

		public Vector3 SlotPosition
		{
			get { return slotPosition; }
		}
	}
}

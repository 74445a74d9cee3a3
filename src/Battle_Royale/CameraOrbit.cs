/*
 * Runs a third-person orbit rig. The root follows the target's position and yaws; a child Pivot
 * sits PivotHeight above it and pitches; a grandchild CamSlot sits SlotOffset behind the pivot.
 * OnSpawn builds this hierarchy once. SetTarget places the rig and seeds the angles from the
 * target's rotation plus the config's start values. UpdateCam, called from outside, adds the
 * rotation input from Boot.UIRoot.Rotate, clamps and smooths the angles, then ProtectFromCollision
 * pulls the slot toward the pivot when geometry is in the way. A pseudo-fog child, taken as the
 * first child, is scaled with the quality setting.
 */
namespace Battle_Royale
{
	using System;

	using UnityEngine;
	using UnityEngine.Analytics;


	public class CameraOrbit : BaseObj
	{
		private bool inited = false;
		public Transform _target;
		/// <summary>
		/// The position of the previous target, recorded in SetTarget; UpdateCam follows it once
		/// the target is null.
		/// </summary>
		Vector3 staticPoint;
		Vector3 _forward = Vector3.zero;

		//pivot
		private Transform pivot;
		//slot
		private Transform camSlot;

		//rotations
		private float horizontal;
		private float vertical;

		private Quaternion transformRot;
		private Quaternion pivotRot;
		private ICameraConfig _config;

		//distance between camSlot and target
		private float slotDistance;
		/// <summary>
		/// SmoothDamp's velocity state, which carries over between calls.
		/// </summary>
		private float slotMoveVelocity;

		/// <summary>
		/// OnSpawn allocates 32 entries for each buffer, and the NonAlloc queries reuse them;
		/// results beyond 32 are dropped.
		/// </summary>
		private Collider[] overlaps = null;
		private RaycastHit[] hits = null;
		Ray ray = new Ray();

		public Transform Target { get { return _target; } }
		public Transform Pivot { get { return pivot; } }
		public Transform CamSlot { get { return camSlot; } }

		public float PivotHeight { get { return _config.PivotHeight; } }
		public float SlotOffset { get { return _config.SlotOffset; } }
		public float SlotDistance { get { return slotDistance; } }

		public float Horizontal { get { return horizontal; } }
		public void SetHorizontal(float val)  { horizontal = val; }
		public float Vertical { get { return vertical; } }

		public Vector3 Forward { get { return _forward; } }
		public bool Protecting { get; private set; }

		private Transform _pseudofog = null;

		/// <summary>
		/// Removing the handler before adding it keeps exactly one subscription however often this
		/// is called. The current scale is then applied at once.
		/// </summary>
		public void ActivatePseudoFog()
		{
			if (_pseudofog != null)
			{
				Boot.QualityManager.OnUpdateQuality -= UpdateScale;
				Boot.QualityManager.OnUpdateQuality += UpdateScale;
				_pseudofog.gameObject.SetActive(true);
				UpdateScale(this, EventArgs.Empty);
			}
		}

		public void DeactivatePseudoFog()
		{
			if (_pseudofog != null)
			{
				Boot.QualityManager.OnUpdateQuality -= UpdateScale;
				_pseudofog.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Sets x and z to the factor outright and keeps y; a factor of 1.5 gives (1.5, y, 1.5).
		/// </summary>
		private void UpdateScale(object sender, EventArgs e)
		{
			float fogScale = Boot.QualityManager.currentQ.FogScaleFactor;
			_pseudofog.transform.localScale = new Vector3(1f * fogScale, _pseudofog.transform.localScale.y, 1f * fogScale);
		}

		protected override void OnSpawn()
		{
			// The guard makes the Pivot and CamSlot setup run once per instance even if OnSpawn
			// runs again.
			if (inited) return;

			base.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
			var p = new GameObject("Pivot");
			pivot = p.transform;
			pivot.SetParent(transform, false);

			var c = new GameObject("CamSlot");
			camSlot = c.transform;
			camSlot.SetParent(pivot, false);


			overlaps = new Collider[32];
			hits = new RaycastHit[32];

			inited = true;

			//get fog child
			if (transform.childCount > 0) _pseudofog = transform.GetChild(0);
		}

		public void SetTarget(Transform target, ICameraConfig config)
		{
            // When a previous target and config exist, the rig is first snapped to the old target
            // with the old config and the current angles, and that position is kept as
            // staticPoint.
            if (_target != null && _config != null && pivot != null)
			{
				staticPoint = _target.position;
				this.transform.position = staticPoint;


				pivot.localPosition = Vector3.up * _config.PivotHeight;
				camSlot.localPosition = -Vector3.forward * _config.SlotOffset;
				camSlot.localPosition += _config.SlotPosition;
				slotDistance = _config.SlotOffset;
				transformRot = Quaternion.Euler(0f, horizontal, 0f);
				pivotRot = Quaternion.Euler(-vertical, 0f, 0f);
				this.transform.localRotation = transformRot;
				pivot.localRotation = pivotRot;

			}

			// A null target or config is stored anyway and the method returns, leaving the rig
			// where it was; UpdateCam then follows staticPoint.
			_target = target;
			_config = config;

			if (_target == null)
			{
				return;
			}

			if (_config == null) return;

			if (pivot == null || camSlot == null) return;

			this.transform.position = _target.position;

			pivot.localPosition = Vector3.up * _config.PivotHeight;
			camSlot.localPosition = -Vector3.forward * _config.SlotOffset;
			camSlot.localPosition += _config.SlotPosition;
			slotDistance = _config.SlotOffset;
			// Yaw starts from the target's yaw. Pitch is negated because a positive vertical means
			// looking up, while a positive Euler x tilts down. A level target with yaw 90 and the
			// default StartVertical -20 gives horizontal 90 and a pivot Euler x of 20, looking
			// down.
			horizontal = _target.rotation.eulerAngles.y + _config.StartHorizontal;
			vertical = -_target.rotation.eulerAngles.x + _config.StartVertical;

			transformRot = Quaternion.Euler(0f, horizontal, 0f);
			pivotRot = Quaternion.Euler(-vertical, 0f, 0f);

			this.transform.localRotation = transformRot;
			pivot.localRotation = pivotRot;

			// Rotations were set directly rather than slerped, so the switch is instant; this call
			// then applies one step of input and collision.
			UpdateCam();
		}

		/// <summary>
		/// When true, UpdateCam stops moving the rig's position but still rotates it.
		/// </summary>
		bool staticPos = false;

		public void SetStatic()
		{
			staticPos = true;

		}

		public void ResetetStatic()
		{
			staticPos = false;
		}

		/// <summary>
		/// Returns silently unless the config, the rig and Boot.UIRoot.Rotate all exist.
		/// </summary>
		public void UpdateCam()
		{
			if (this.transform == null)
			{
				return;
			}

			if (_config == null) return;

			if (camSlot == null || pivot == null) return;

			if (Boot.UIRoot == null || Boot.UIRoot.Rotate == null)
			{
				return;
			}


			if (staticPos == false)
			{
				transform.position = _target == null ? staticPoint : _target.position;
			}

			if (Boot.UIRoot.Rotate != null)
			{
				// The slot is reset to its full offset on each call, so ProtectFromCollision
				// measures from the unobstructed distance.
				pivot.localPosition = Vector3.up * _config.PivotHeight;
				camSlot.localPosition = -Vector3.forward * _config.SlotOffset;
				camSlot.localPosition += _config.SlotPosition;

				// Equal bounds mean no yaw limit: (0, 0) lets horizontal accumulate freely, while
				// (-45, 45) would clamp it.
				if (_config.RangeHorizontal.x == _config.RangeHorizontal.y)
				{
					horizontal += Boot.UIRoot.Rotate.Rotate.x;
				}
				else
				{
					horizontal = Mathf.Clamp(horizontal + Boot.UIRoot.Rotate.Rotate.x, _config.RangeHorizontal.x, _config.RangeHorizontal.y);
				}

				vertical = Mathf.Clamp(vertical + Boot.UIRoot.Rotate.Rotate.y, _config.RangeVertical.x, _config.RangeVertical.y);

				transformRot = Quaternion.Euler(0f, horizontal, 0f);
				pivotRot = Quaternion.Euler(-vertical, 0f, 0f);

				// The step is SmoothTurning × deltaTime: 10 at 60 fps gives about 0.167 per frame,
				// and values of 1 or more snap straight to the goal.
				this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, transformRot, _config.SmoothTurning * Time.deltaTime);
				pivot.localRotation = Quaternion.Slerp(pivot.localRotation, pivotRot, _config.SmoothTurning * Time.deltaTime);

				_forward = transform.forward;

				ProtectFromCollision();
			}

		}

		private void ProtectFromCollision()
		{
			// The unobstructed slot distance, including SlotPosition; it later serves as the upper
			// clamp.
			float distance = camSlot.localPosition.magnitude;
			float initialDistance = distance;

			// The origin sits one radius in front of the pivot, and the cast points backward
			// toward the slot.
			ray.origin = pivot.position + pivot.forward * _config.SphereCast;
			ray.direction = -pivot.forward;

			// A sphere cast does not report colliders the sphere already overlaps at its start. So
			// when the sphere overlaps something, the origin moves forward another radius and a
			// thin ray is cast instead.
			bool initialIntersect = Physics.OverlapSphereNonAlloc(ray.origin, _config.SphereCast, overlaps,
											~(int)_config.IgnoreLayers, QueryTriggerInteraction.Ignore) > 0;

			int hitCount;
			if (initialIntersect)
			{
				ray.origin += pivot.forward * _config.SphereCast;
				hitCount = Physics.RaycastNonAlloc(ray, hits, (distance - _config.SphereCast),
											~(int)_config.IgnoreLayers, QueryTriggerInteraction.Ignore);
			}
			else
			{
				hitCount = Physics.SphereCastNonAlloc(ray, _config.SphereCast, hits, (distance + _config.SphereCast),
											~(int)_config.IgnoreLayers, QueryTriggerInteraction.Ignore);
			}


			Protecting = hitCount > 0;

			if (Protecting)
			{
				// Hits are sorted nearest first, and the nearest hit's depth behind the pivot, in
				// pivot space, becomes the target distance. With no hit, the distance stays at
				// initialDistance.
				Utils.SortHitsByDistance(hits, hitCount);
				distance = -pivot.InverseTransformPoint(hits[0].point).z;
			}

			if (Protecting)
				Debug.DrawRay(ray.origin, -pivot.forward * (distance + _config.SphereCast), Color.red);

			// ClipMoveTime is used while shrinking and ReturnTime while growing back; with the
			// defaults, that is 0.05 s in and 0.2 s out.
			slotDistance = Mathf.SmoothDamp(slotDistance, distance,
											  ref slotMoveVelocity, slotDistance > distance
												  ? _config.ClipMoveTime
												  : _config.ReturnTime);

			// Keeps the distance between ClosestDistance and the unobstructed distance; a hit at
			// 0.2 with ClosestDistance 0.5 yields 0.5.
			slotDistance = Mathf.Clamp(slotDistance, _config.ClosestDistance, initialDistance);

			camSlot.localPosition = -Vector3.forward * slotDistance;
			camSlot.localPosition += _config.SlotPosition;
		}
	}
}

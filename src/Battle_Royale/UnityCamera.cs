/*
 * Wraps a Unity camera as a poolable BaseObj. On spawn it resets position, sets spherical
 * per-layer culling distances and records the starting field of view. Each frame, Update eases the
 * field of view toward a target value that the smooth setters change.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class UnityCamera : BaseObj
	{
		[SerializeField] private Camera cam;
		[SerializeField] private float[] layerDistances;

		private float defaultFov;
		private float fovToSmooth;
		private float smoothingSpeed;

		public float FielOfView => cam.fieldOfView;
		public Camera Cam => cam;

		protected override void OnSpawn()
		{
			transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);

			cam.layerCullSpherical = true;
			cam.layerCullDistances = layerDistances;

			// The FOV at spawn becomes the value that the reset methods return to.
			defaultFov = cam.fieldOfView;
			fovToSmooth = defaultFov;
			smoothingSpeed = 1f;
		}

		protected override void OnDespawn()
		{
			ResetFov();
		}

		public void ResetFov()
		{
			cam.fieldOfView = defaultFov;
		}

		/// <summary>
		/// Changes the FOV at once, but Update keeps pulling it back toward the current smoothing
		/// target.
		/// </summary>
		public void SetFov(float value)
		{
			cam.fieldOfView = value;
		}

		public void ResetFovSmoothly(float speed = 10)
		{
			fovToSmooth = defaultFov;
			smoothingSpeed = speed;
		}

		public void SetFovSmoothly(float value, float speed)
		{
			fovToSmooth = value;
			smoothingSpeed = speed;
		}

		private void Update()
		{
			// Moves a fraction of the gap each frame: from 60 toward 40 with speed 10 and
			// deltaTime 0.02, t is 0.2, giving 56.
			cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fovToSmooth, smoothingSpeed * Time.deltaTime);
		}
	}
}

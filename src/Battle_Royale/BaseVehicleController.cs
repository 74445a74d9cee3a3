namespace Battle_Royale
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Drives the vehicle's Rigidbody from the last Move input. Each physics step the speed along
	/// the forward axis moves towards accel times the top speed (backwards with the footbrake),
	/// the vehicle turns by steer while it rolls, and without input or with the handbrake it
	/// brakes to a stop. Speeds are in km/h.
	/// </summary>
	public class BaseVehicleController : MonoBehaviour
	{
		[SerializeField] protected float m_Topspeed = 80f;
		[SerializeField] protected float m_ReverseSpeed = 20f;
		[SerializeField] protected float m_Acceleration = 8f;
		[SerializeField] protected float m_BrakeForce = 16f;
		[SerializeField] protected float m_TurnRate = 60f;
		[SerializeField] protected float m_MaxSteerAngle = 30f;
		[SerializeField] protected float m_WheelRadius = 0.4f;

		protected Rigidbody m_Rigidbody;

		private float steerInput;
		private float accelInput;
		private float footbrakeInput;
		private float handbrakeInput;
		private Vector3 frontWheelsRot;
		private float rearWheelsRot;

		public float SpeedKPH => m_Rigidbody.velocity.magnitude * 3.6f;

		public virtual bool IsMove => SpeedKPH > 1f;

		/// <summary>
		/// Engine load: speed as a share of the top speed.
		/// </summary>
		public float Revs { get; private set; }

		/// <summary>
		/// Front wheels: x is the rolling angle, y the steering angle.
		/// </summary>
		public Vector3 FrontWheelsRot => frontWheelsRot;

		public float RearWheelsRot => rearWheelsRot;

		public void SetFrontWheelsRot(Vector3 val)
		{
			frontWheelsRot = val;
		}

		public void SetRearWheelsRot(float val)
		{
			rearWheelsRot = val;
		}

		protected void Awake()
		{
			m_Rigidbody = GetComponent<Rigidbody>();
		}

		protected virtual void Start()
		{
			var vehicle = GetComponent<BaseVehicle>();
			if (vehicle != null)
			{
				vehicle.InVehicle += OnInVehicle;
				vehicle.OutVehicle += OnOutVehicle;
			}
		}

		protected virtual void OnInVehicle(object sender, EventArgs e)
		{
		}

		protected virtual void OnOutVehicle(object sender, EventArgs e)
		{
		}

		public virtual void InVehicleAll()
		{
			m_Rigidbody.isKinematic = false;
			handbrakeInput = 0f;
		}

		/// <summary>
		/// A vehicle left behind pulls its handbrake.
		/// </summary>
		public virtual void OutVehicleAll()
		{
			handbrakeInput = 1f;
		}

		/// <summary>
		/// The stick gives (x, y, y, 0): y above zero accelerates, below zero brakes and reverses.
		/// </summary>
		public virtual void Move(float steering, float accel, float footbrake, float handbrake)
		{
			steerInput = Mathf.Clamp(steering, -1f, 1f);
			accelInput = Mathf.Clamp(accel, 0f, 1f);
			footbrakeInput = -Mathf.Clamp(footbrake, -1f, 0f);
			handbrakeInput = Mathf.Clamp(handbrake, 0f, 1f);
		}

		public void ResetAccelInput()
		{
			accelInput = 0f;
			footbrakeInput = 0f;
		}

		public void ResetRevs()
		{
			Revs = 0f;
		}

		protected void FixedUpdate()
		{
			if (m_Rigidbody == null || m_Rigidbody.isKinematic)
				return;

			float dt = Time.fixedDeltaTime;
			Vector3 forward = transform.forward;
			Vector3 velocity = m_Rigidbody.velocity;
			float speed = Vector3.Dot(velocity, forward);

			float target = (accelInput * m_Topspeed - footbrakeInput * m_ReverseSpeed) / 3.6f;
			if (handbrakeInput > 0f)
				target = 0f;
			// Slowing down or turning round uses the brakes, speeding up the engine.
			float rate = Mathf.Abs(target) < Mathf.Abs(speed) || target * speed < 0f ? m_BrakeForce : m_Acceleration;
			speed = Mathf.MoveTowards(speed, target, rate * dt);
			m_Rigidbody.velocity = forward * speed + Vector3.up * velocity.y;

			// Steering needs the wheels to roll, and is mirrored when reversing.
			float turn = steerInput * m_TurnRate * dt * Mathf.Clamp(speed / 5f, -1f, 1f);
			if (turn != 0f)
				m_Rigidbody.MoveRotation(m_Rigidbody.rotation * Quaternion.Euler(0f, turn, 0f));

			rearWheelsRot = (rearWheelsRot + speed * dt / m_WheelRadius * Mathf.Rad2Deg) % 360f;
			frontWheelsRot = new Vector3(rearWheelsRot, steerInput * m_MaxSteerAngle, 0f);
			Revs = Mathf.Abs(speed) * 3.6f / m_Topspeed;
		}
	}
}

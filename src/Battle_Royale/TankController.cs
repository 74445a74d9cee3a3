/*
 * Drives a tank's rigidbody and engine audio. Move(steering, accel, ...) watches accel and
 * switches the engine clip between idling and driving only when that state changes, then hands on
 * to the base class. Entering the vehicle starts the idle sound. Leaving it stops the sound,
 * clears the motion flags and zeroes the velocities. The rigidbody is kinematic and the wheel
 * colliders are off while the vehicle is unoccupied or the component is disabled. The private Move
 * and Turn steer the rigidbody directly from stored input values.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class TankController : BaseVehicleController
    {

        public AudioSource m_MovementAudio;         
        public AudioClip m_EngineIdling;            
        public AudioClip m_EngineDriving;           
        
        public int m_PlayerNumber = 1;             
        public float m_Speed = 12f;                 
        public float m_TurnSpeed = 180f;            
        public float m_PitchRange = 0.2f; 
        public bool canRotateInIdle;
        
        private string m_MovementAxisName;          
        private string m_TurnAxisName;              
        private float m_MovementInputValue;         
        private float m_TurnInputValue;             
        private float m_OriginalPitch;   
        private ParticleSystem[] m_particleSystems; 

        [SerializeField] GameObject wheelCollidersParent;

        private Vector3 _lastPosition = Vector3.zero;
        /// <summary>
        /// isStay and isMove together record the last audio state, so a clip is restarted only on a
        /// transition and not every frame.
        /// </summary>
        private bool isStay = true;
        private bool isMove;

        public override bool IsMove => isMove;

        public override void InVehicleAll ()
        {
            wheelCollidersParent.SetActive(true);
            m_Rigidbody.isKinematic = false;
        }
        public override void OutVehicleAll ()
        {
            m_Rigidbody.isKinematic = true;
            wheelCollidersParent.SetActive(false);
        }

        protected override void OnInVehicle(object sender, EventArgs e)
        {
            if(m_MovementAudio != null)
            {
                m_MovementAudio.clip = m_EngineIdling;
                m_MovementAudio.Play();
            }
        }

        protected override void OnOutVehicle(object sender, EventArgs e)
        {
            if(m_MovementAudio != null)
            {
                m_MovementAudio.Stop();
            }

            isStay = true;
            isMove = false;
            m_TurnInputValue = 0;
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;

        }

        public override void Move(float steering, float accel, float footbrake, float handbrake)
        {
            
            // Each branch fires once per change: accel 0 after moving selects idling, and any
            // nonzero accel after standing selects driving.
            if (accel == 0 && !isStay)
            {
                if(m_MovementAudio != null)
                {
                    m_MovementAudio.clip = m_EngineIdling;
                    m_MovementAudio.Play();
                }
                isStay = true;
                isMove = false;
            }
            else
            if (accel != 0 && !isMove)
            {
                if(m_MovementAudio != null)
                {
                    m_MovementAudio.clip = m_EngineDriving;
                    m_MovementAudio.Play();
                }
                isMove = true;
                isStay = false;
            }

            base.Move(steering, accel, footbrake, handbrake);

        }

        protected override void Start()
        {
            base.Start();

            wheelCollidersParent.SetActive(false);
        }


        private void OnEnable ()
        {
            m_Rigidbody.isKinematic = true;

            m_MovementInputValue = 0f;
            m_TurnInputValue = 0f;
        }

        private void OnDisable ()
        {
            m_Rigidbody.isKinematic = true;
            wheelCollidersParent.SetActive(false);
        }

        private void Move ()
        {
            if(m_MovementInputValue != 0)
            {
                m_Rigidbody.velocity = Vector3.zero;
                m_Rigidbody.angularVelocity = Vector3.zero;

                // With input 1, m_Speed 12 and a 0.02 s frame, the tank moves 0.24 units along its
                // forward axis. The height is then pinned to 0.
                Vector3 movement = transform.forward * m_MovementInputValue * m_Speed * Time.deltaTime;
                Vector3 pos = m_Rigidbody.position + movement;
                pos.y = 0;
                m_Rigidbody.MovePosition (pos);
                m_Rigidbody.AddForce(0, -9.8f, 0);

                if (!isMove)
                {
                    if(m_MovementAudio != null)
                    {
                        m_MovementAudio.clip = m_EngineDriving;
                        m_MovementAudio.Play();
                    }
                    isMove = true;
                    isStay = false;
                }

                // If the body has tilted more than 10 degrees from upright, it is put back at the
                // last position that passed this check, and that position is not updated.
                if (Vector3.Angle(transform.up, Vector3.up) > 10) 
                {
                    m_Rigidbody.MovePosition(_lastPosition);
                    return;

                }

                _lastPosition = m_Rigidbody.position;

            }
        }

        private void Turn ()
        {
            if (!canRotateInIdle && !isMove) 
            {
                return;
            }

            if (m_TurnInputValue != 0f)
            {
                // Existing linear and angular velocities are damped by 10% on each turn step.
                m_Rigidbody.velocity *= 0.9f;
                m_Rigidbody.angularVelocity *= 0.9f;
                
                 // With input 1, m_TurnSpeed 180 and a 0.02 s frame, this yaws 3.6 degrees. The
                 // input is cleared afterwards, so it must be supplied again for each step.
                 float turn = m_TurnInputValue * m_TurnSpeed * Time.deltaTime;
                Quaternion turnRotation = Quaternion.Euler (0f, turn, 0f);
                m_Rigidbody.MoveRotation (m_Rigidbody.rotation * turnRotation);
                
                m_TurnInputValue = 0;

            }
        }
    }
}

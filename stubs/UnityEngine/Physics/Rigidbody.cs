// Stand-in for Unity's UnityEngine.Rigidbody and RigidbodyConstraints (plain physics body; see README.md).
using System;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        Vector3 force;

        public Vector3 position => transform.position;

        public Quaternion rotation => transform.rotation;

        public void AddForce(Vector3 f) => force += f;

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));

        public void MovePosition(Vector3 p) => transform.position = p;

        public void MoveRotation(Quaternion q) => transform.rotation = q;

        // One step of a non-kinematic body: forces, gravity, drag, then move.
        internal void Step(float dt)
        {
            // Step never reads constraints, and it only damps angularVelocity without turning the
            // body. Unity applies both.
            if (!isKinematic)
            {
                var v = velocity + force * (dt / MathF.Max(mass, 1e-4f));
                if (useGravity)
                {
                    v += Physics.gravity * dt;
                }
                v *= 1f / (1f + drag * dt);
                velocity = v;
                angularVelocity *= 1f / (1f + angularDrag * dt);
                transform.position += v * dt;
            }
            force = Vector3.zero;
        }
    }
}

// Stand-in for Unity's UnityEngine.Ray and UnityEngine.Plane (a half-line, and a plane for side tests).
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get => _direction; set => _direction = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + _direction * distance;
        public override string ToString() => $"Origin: {origin}, Dir: {_direction}";
    }

    /// <summary>
    /// Only the normal-and-point constructor and GetSide exist; Unity's Plane also has normal,
    /// distance and Raycast.
    /// </summary>
    public struct Plane
    {
        readonly Vector3 _normal;
        readonly float _distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) { _normal = inNormal.normalized; _distance = -Vector3.Dot(_normal, inPoint); }

        public bool GetSide(Vector3 p) => Vector3.Dot(_normal, p) + _distance > 0f;
    }
}

// Stand-in for Unity's UnityEngine.Camera (keeps its settings, draws nothing; does the ray maths of a perspective camera).
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
        public bool layerCullSpherical;
        public float[] layerCullDistances = new float[32];

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var g in GameObject.All)
                {
                    var c = g.GetComponent<Camera>();
                    if (c != null && c.enabled && g.activeInHierarchy)
                    {
                        if (g.tag == "MainCamera")
                        {
                            return c;
                        }
                        // A fallback Unity lacks: there Camera.main is null when no enabled camera
                        // carries the MainCamera tag.
                        first ??= c;
                    }
                }
                return first;
            }
        }

        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(new Vector3(p.x / Screen.width, p.y / Screen.height, 0f));

        public Ray ViewportPointToRay(Vector3 p)
        {
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            var dir = transform.rotation * new Vector3((2f * p.x - 1f) * tan * aspect, (2f * p.y - 1f) * tan, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}

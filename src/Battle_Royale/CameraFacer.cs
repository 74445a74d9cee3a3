/*
 * Billboard: each frame the object turns to match the camera's forward and up directions, and
 * frames are skipped while Boot.CamMain is null.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CameraFacer : MonoBehaviour
    {
        void Update()
        {
            if (Boot.CamMain == null) return;

            transform.LookAt(transform.position + Boot.CamMain.transform.rotation * Vector3.forward,
                    Boot.CamMain.transform.rotation * Vector3.up);
        }
    }
}

/*
 * On click, raycasts from the mouse position against this object's collider and places a particle
 * from the demo at the hit point, facing away from the surface.
 */
using UnityEngine;

public class WFX_Demo_Wall : MonoBehaviour
{
	public WFX_Demo_New demo;

	void OnMouseDown()
	{
		RaycastHit hit = new RaycastHit();
		if (GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 9999f)) {
			GameObject spawned = demo.spawnParticle();
			spawned.transform.position = hit.point;
			// Rotates the effect so its forward axis lines up with the surface normal.
			spawned.transform.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
		}
	}
}

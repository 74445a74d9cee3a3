/*
 * Switches the attached light on and off every time seconds, counting down frame by frame from
 * Start.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]

public class WFX_LightFlicker : MonoBehaviour
{
	public float time = 0.05f;
	private float timer;

	void Start ()
	{
		timer = time;
		StartCoroutine("Flicker");
	}

	IEnumerator Flicker ()
	{
		while (true)
		{
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
			
			do
			{
				// Because the countdown is per frame, each toggle lands on the first frame after
				// the interval has passed; with time 0.05 at 60 fps, that is roughly every third
				// frame.
				timer -= Time.deltaTime;
				
				yield return null;
			}
			while (timer > 0);
			
			timer = time;
		}
	}
}

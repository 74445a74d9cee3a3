using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
	public static class Utils
	{
		/// <summary>
		/// Rounds a value to three decimal places.
		/// </summary>
		public static float Drop3(float val)
		{
			// Example: 1.23456 becomes 1.235.
			return Mathf.Round(val * 1000) / 1000;
		}

		private class DistanceHitComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				RaycastHit hit = (RaycastHit)x;
				float dist = hit.distance;
				return dist.CompareTo(((RaycastHit)y).distance);
			}
		}

		private static readonly DistanceHitComparer distanceHitComparer = new DistanceHitComparer();

		/// <summary>
		/// Sorts raycast hits by distance.
		/// </summary>
		public static void SortHitsByDistance(RaycastHit[] hits, int length)
		{
			// Only the first length entries are sorted. The non-generic comparer boxes each
			// RaycastHit.
			System.Array.Sort(hits, 0, length, distanceHitComparer);
		}

		/// <summary>
		/// Gets the 2D position of a drag event to a 3D object in the world.
		/// </summary>
		/// <param name="transform">Transform of 3D object in the world you want the drag to move onto.</param>
		/// <param name="eventData">From an EventSystems drag event (IDragHandler).</param>
		/// <returns>World position to move another object to during a drag.</returns>
		public static Vector3 GetDragWorldPos(RectTransform transform, PointerEventData eventData)
		{
			Vector3 position;
			RectTransformUtility.ScreenPointToWorldPointInRectangle(
				transform, eventData.position, eventData.pressEventCamera, out position);
			return position;
		}

		public static float RandomAngle()
		{
			// Uses the int overload, so the result is a whole degree from 0 to 359.
			return Random.Range(0, 360);
		}

		/// <summary>
		/// An angle of 0 points to +y and angles grow toward +x, e.g. radius 2 at angle 90 gives
		/// (center.x + 2, center.y).
		/// </summary>
		public static Vector2 CirclePoint(Vector2 center, float radius, float angle)
		{
			return new Vector2(center.x + (radius * Mathf.Sin(angle * Mathf.Deg2Rad)), center.y + (radius * Mathf.Cos(angle * Mathf.Deg2Rad)));
		}

		/// <summary>
		/// Compares distances in the XZ plane and ignores y. The squared comparison avoids a square
		/// root, and equal distance counts as not closer.
		/// </summary>
		public static bool PlaneDistCloser(Vector3 a, Vector3 b, float dist)
		{
			float dx = b.x - a.x;
			float dz = a.z - b.z;
			float planeDistSquared = (dx * dx) + (dz * dz);
			return planeDistSquared < (dist * dist);
		}

		public static float PlaneDistSquared(Vector3 a, Vector3 b)
		{
			float dx = b.x - a.x;
			float dz = a.z - b.z;
			return (dx * dx) + (dz * dz);
		}

		/// <summary>
		/// Checks the collider first, then its grandparent. A target whose ViewId equals
		/// ignoreViewId is reported as null.
		/// </summary>
		public static ITarget FindTarget(int ignoreViewId, Collider collider)
		{
			// Actor is a child object in the player prefab
			ITarget target = collider.GetComponent<ITarget>();
			if (target == null && collider.transform.parent != null && collider.transform.parent.parent != null)
			{
				target = collider.transform.parent.parent.GetComponent<ITarget>();
			}

			if (target != null && ignoreViewId == target.ViewId)
			{
				target = null;
			}

			return target;
		}

		public static ITarget FindTarget(List<int> ignoreViewId, Collider collider)
		{
			// Actor is a child object in the player prefab
			ITarget target = collider.GetComponent<ITarget>();
			if (target == null && collider.transform.parent != null && collider.transform.parent.parent != null)
			{
				target = collider.transform.parent.parent.GetComponent<ITarget>();
			}

			if (target != null && ignoreViewId.Contains(target.ViewId))
			{
				target = null;
			}

			return target;
		}


		public static int GetWeighedValue(int[] values)
		{
			// Example: values {1, 3} give total 4 and rnd 0..3; rnd 0 picks index 0 and rnd 1..3
			// picks index 1, so the odds are 1:3.
			var total = values.Sum();

			//random weighted value
			var rnd = Random.Range(0, total); //rnd
			int sum = 0; //cumulative sum
			for (int i = 0; i < values.Length; ++i)
			{
				sum = sum + values[i]; //culumative sum increase
				if (rnd < sum)
				{
					return i;
				}
			}

			// Reached when total is 0, because Random.Range(0, 0) returns 0 and no cumulative sum
			// exceeds it.
			return 0;
		}
	}
}

/*
 * Projects a 3D vector onto the horizontal plane as (x, z).
 */
using UnityEngine;

namespace Battle_Royale
{
	public static class Vector3Ex
	{
		public static Vector2 GetXZ(this Vector3 source)
		{
			return new Vector2(source.x, source.z);
		}
	}
}

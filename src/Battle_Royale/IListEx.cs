/*
 * Picks a uniformly random list element, or default when empty.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Battle_Royale
{
	public static class IListEx
	{
		public static T RandomElement<T>(this IList<T> source)
		{
			if (source.Count == 0)
			{
				return default(T);
			}

			// Unity's integer Random.Range excludes its upper bound, so every valid index can come
			// up.
			return source[Random.Range(0, source.Count)];
		}
	}
}

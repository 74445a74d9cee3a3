/*
 * Adds LINQ-like helpers over any sequence: indexed and plain iteration, integer and float sums
 * built on ForEach, and MaxBy, which returns the element with the largest projected key. Each
 * helper enumerates the source once.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
	public static class IEnumerableEx
	{
		/// <summary>
		/// The index starts at 0 and matches each element's position in the enumeration order.
		/// </summary>
		public static void ForEachI<T>(this IEnumerable<T> source, Action<T, int> action)
		{
			int index = 0;
			foreach (var element in source)
			{
				action(element, index);
				index++;
			}
		}

		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (T element in source)
				action(element);
		}

		public static int Sum(this IEnumerable<int> source)
		{
			int sum = 0;
			// The lambda captures the local sum, so every call to ForEach adds into it.
			source.ForEach(n => sum += n);
			return sum;
		}

		public static float Sum(this IEnumerable<float> source)
		{
			float sum = 0;
			source.ForEach(n => sum += n);
			return sum;
		}

		public static TSource MaxBy<TSource, TKey>(
			this IEnumerable<TSource> source, Func<TSource, TKey> selector)
		{
			return source.MaxBy(selector, null);
		}

		/// <summary>
		/// A null comparer falls back to the default comparer for the key type.
		/// </summary>
		public static TSource MaxBy<TSource, TKey>(
			this IEnumerable<TSource> source, Func<TSource, TKey> selector,
			IComparer<TKey> comparer)
		{
			comparer = comparer ?? Comparer<TKey>.Default;
			using (var sourceIterator = source.GetEnumerator())
			{
				if (!sourceIterator.MoveNext())
				{
					// An empty sequence throws because there is no first element to start the
					// search from.
					throw new InvalidOperationException("Sequence contains no elements");
				}
				var max = sourceIterator.Current;
				var maxKey = selector(max);
				while (sourceIterator.MoveNext())
				{
					var candidate = sourceIterator.Current;
					var candidateProjected = selector(candidate);
					// The comparison is strictly greater, so on ties the earliest element wins:
					// for keys 3, 5, 5 the second element is returned.
					if (comparer.Compare(candidateProjected, maxKey) > 0)
					{
						max = candidate;
						maxKey = candidateProjected;
					}
				}
				return max;
			}
		}
	}
}

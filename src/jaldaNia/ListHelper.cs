using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace jaldaNia
{
public static class ListHelper
{
	/// <summary>
	/// Randomize the elements in specified list.
	/// </summary>
	/// <param name="list">List.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Shuffle<T>(this List<T> list)
	{
		// Two calls within the same tick get the same seed and produce the same permutation.
		Random rng = new Random(Environment.TickCount);  
		int n = list.Count;
		while (n > 1)
		{
			n--;
			// This is a Fisher–Yates step. k is in [0, n], so an element may stay in place, which
			// keeps every permutation equally likely.
			int k = rng.Next(n + 1);  
			T value = list[k];  
			list[k] = list[n];  
			list[n] = value;  
		}
	}
}
}

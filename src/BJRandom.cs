/*
 * Seeded 48-bit linear congruential generator; NextInt and NextDouble build bounded ints and
 * 53-bit doubles from the top bits that Next returns.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

[System.Serializable]
public class BJRandom
{
	ulong seed; 
	
	public BJRandom(ulong seed)
	{
		this.seed = (seed ^ 0x5DEECE66DL) & ((1L << 48) - 1);
	}
	
	public int NextInt(int n)
	{
		if (n <= 0)
		{
			throw new System.ArgumentException("n must be positive");
		}
		// A power of two scales the 31 high bits by n, so n = 8 keeps just the top three bits.
		if ((n & -n) == n)
		{
			return (int)((n * (long)Next(31)) >> 31);
		}
		
		long bits, val;
		do {
			bits = Next(31);
			val = bits % (uint)n;
		} while (bits - val + (n - 1) < 0);
		return (int)val;
	}
	
	public double NextDouble()
	{
		return (((ulong)(Next(26)) << 27) + Next(27)) / (double)(1L << 53);
	}
	
	protected uint Next(int bits)
	{
		seed = (seed * 0x5DEECE66DL + 0xBL) & ((1L << 48) - 1);
		return (uint)(seed >> (48 - bits));
	}
}

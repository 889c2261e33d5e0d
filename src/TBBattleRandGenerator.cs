/*
 * Keeps one seeded BJRandom behind static access. CreateInstance replaces any previous generator
 * with a new one for the given seed, GetInstance returns null before that call or after
 * ReleaseRandGenerator, and GetRanValue draws the next double.
 */
using UnityEngine;

public class TBBattleRandGenerator 
{
	private TBBattleRandGenerator(ulong inSeed)
	{
		InitRand(inSeed);
	}
	
	static TBBattleRandGenerator instance_ = null;
	
	public static TBBattleRandGenerator CreateInstance(ulong inSeed)
	{
		instance_ = new TBBattleRandGenerator(inSeed);
		return instance_;
	}

	public static TBBattleRandGenerator GetInstance()
	{
		return instance_;
	}
	
	public static void ReleaseRandGenerator()
	{
		instance_ = null;
	}
	
	public double GetRanValue()
	{
		double value = random_.NextDouble();
		return value;
	}
	
	void InitRand(ulong inSeed)
	{
		random_ = new BJRandom(inSeed);
	}
	
	private BJRandom random_;
}

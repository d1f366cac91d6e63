using System;

using UnityEngine;
public class KKGameRandom
{
    private const long m_multiplier = 25214903917L;

    //The number by which we multiply the seed constant each time.与our seed以此数字相乘常数的每一种情况.
    private const long m_addend = 0xBL;
    //The number we add  to the seed constant each the seed each time.增添的每一个数的每一个数量常数的种子.
    private const long m_mask = (1L << 48) - 1;
    //We use this to bitmask the seed constant so that it only goes up to 2^48.我们利用这个位掩码值为零常数就变成了2 ^ 48。

    private long m_seed;//And this is our seed constant.这是我们的种子常数。
	public KKGameRandom()
	{	
		m_seed = Time.frameCount;
	}
    /// <summary>
    /// Constructs a KKGameRandom instance with the provided seed.
    /// </summary>
    /// <param name="seed">The seed which determines all subsequent random values.</param>
	public KKGameRandom(long seed)
	{
        //Initially, we use the exclusive-or operator on our seed value and a multiplier to generate our initial seed: this reduces degeneracy.
        //初始化，我们利用异或运算符号上我们的种子值和一个倍增器产生的初始种子:degeneracy减少。
		m_seed = (seed ^ 25214903917L) & 0xFFFFFFFFFFFFL;
	}
    /// <summary>
    /// Given how many bits we want, this method spits out a bit pattern that somewhat seems random. Casting it derives the deterministic, defined random integer.
    /// </summary>
    //给出了我们想要的位数，通过一个位模式似乎有些随机。他吐出铸造衍生确定性,确定的随机整数。
	protected int next(int bits)
	{
		m_seed = m_seed * m_multiplier + m_addend & m_mask;
		return (int)(m_seed >> (48 - bits));
	}
	// Returns a random signed integer.返回一个随机有符号整数。
	public int nextInt()
	{
		return this.next(32);
	}

    /// <summary>
    /// Provides a random integer with the exclusive upper bound provided.
    /// </summary>
    /// <param name="bound">The number which determines the exclusive upper bound of the random value.</param>
    /// <returns>A random value in the range [0 - bound).</returns>
	public int Random(int bound)
	{
		//On invalid values, return an invalid result.
        
        if (bound <= 0) return -1;

        //Get the initial integer from the random function.
        int value = next(31);

        //We do a modular calculation below. We calculate ahead to avoid recalculation costs.
        int bMod = bound - 1;

        //If the bound is a power of 2, we just perform a simple calculation and skip the modulus.
        if ((bound & bMod) == 0) value = (int)((bound * (long)value) >> 31);
        //Otherwise, for all other values, we must do a proper modulus calculation.
        else for (int u = value; u - (value = u % bound) + bMod < 0; u = next(31)) ;

        //Return the random value.
		return value;
	}

}

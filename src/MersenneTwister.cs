using System;

namespace LSystemSpace
{
    /// <summary>
    /// MT19937 generator behind System.Random, so a level seed gives the same numbers on every
    /// machine and runtime.
    /// </summary>
    public class MersenneTwister : Random
    {
        private const int N = 624;
        private const int M = 397;

        private uint[] mt = new uint[N];
        private int index;

        public MersenneTwister(int seed)
        {
            mt[0] = (uint)seed;
            for (int i = 1; i < N; i++)
                mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
            index = N;
        }

        private uint GenRand()
        {
            if (index >= N)
            {
                for (int i = 0; i < N; i++)
                {
                    uint y = (mt[i] & 0x80000000u) | (mt[(i + 1) % N] & 0x7fffffffu);
                    mt[i] = mt[(i + M) % N] ^ (y >> 1) ^ ((y & 1u) != 0 ? 0x9908b0dfu : 0u);
                }
                index = 0;
            }

            uint x = mt[index++];
            x ^= x >> 11;
            x ^= (x << 7) & 0x9d2c5680u;
            x ^= (x << 15) & 0xefc60000u;
            x ^= x >> 18;
            return x;
        }

        /// <summary>
        /// A non-negative number below Int32.MaxValue from the top 31 bits.
        /// </summary>
        public override int Next()
        {
            uint y;
            do y = GenRand() >> 1; while (y == int.MaxValue);
            return (int)y;
        }

        /// <summary>
        /// In [0, 1) with 32 bits of resolution.
        /// </summary>
        protected override double Sample()
        {
            return GenRand() * (1.0 / 4294967296.0);
        }
    }
}

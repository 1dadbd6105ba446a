using System;

namespace LSystemSpace
{
    /// <summary>
    /// Fixed-point number with 16 fraction bits on a long. Every operation works on the raw
    /// integer, so two peers that run the same steps get the same bits. Products keep below
    /// 2^31 (distances squared of a few thousand units) and quotients below 2^31 / divisor.
    /// </summary>
    public struct FInt
    {
        private const int SHIFT_AMOUNT = 16;
        private const long ONE = 1L << SHIFT_AMOUNT;

        public long RawValue;

        /// <summary>
        /// useMultiple false takes the raw bits as they are (as read off the wire); true scales
        /// the integer value.
        /// </summary>
        public static FInt Create(long value, bool useMultiple)
        {
            FInt f;
            f.RawValue = useMultiple ? value << SHIFT_AMOUNT : value;
            return f;
        }

        /// <summary>
        /// Rounds to the nearest raw step; the same input gives the same bits on every machine.
        /// </summary>
        public static FInt Create(double value)
        {
            FInt f;
            f.RawValue = (long)Math.Round(value * ONE);
            return f;
        }

        public double ToDouble()
        {
            return (double)RawValue / ONE;
        }

        public float ToFloat()
        {
            return (float)ToDouble();
        }

        /// <summary>
        /// Integer square root of the raw value shifted up by the fraction bits, bit by bit.
        /// Negative values give zero.
        /// </summary>
        public static FInt Sqrt(FInt f)
        {
            ulong n = f.RawValue > 0 ? (ulong)f.RawValue << SHIFT_AMOUNT : 0;
            ulong root = 0;
            ulong bit = 1UL << 62;
            while (bit > n)
                bit >>= 2;
            while (bit != 0)
            {
                if (n >= root + bit)
                {
                    n -= root + bit;
                    root = (root >> 1) + bit;
                }
                else
                    root >>= 1;
                bit >>= 2;
            }
            return Create((long)root, false);
        }

        public static FInt operator +(FInt a, FInt b)
        {
            return Create(a.RawValue + b.RawValue, false);
        }

        public static FInt operator -(FInt a, FInt b)
        {
            return Create(a.RawValue - b.RawValue, false);
        }

        public static FInt operator *(FInt a, FInt b)
        {
            return Create((a.RawValue * b.RawValue) >> SHIFT_AMOUNT, false);
        }

        public static FInt operator /(FInt a, FInt b)
        {
            return Create((a.RawValue << SHIFT_AMOUNT) / b.RawValue, false);
        }

        public static FInt operator *(FInt a, int b)
        {
            return Create(a.RawValue * b, false);
        }

        public static FInt operator -(int a, FInt b)
        {
            return Create(a, true) - b;
        }

        public static FInt operator /(int a, FInt b)
        {
            return Create(a, true) / b;
        }

        public static bool operator ==(FInt a, FInt b)
        {
            return a.RawValue == b.RawValue;
        }

        public static bool operator !=(FInt a, FInt b)
        {
            return a.RawValue != b.RawValue;
        }

        public static bool operator <(FInt a, FInt b)
        {
            return a.RawValue < b.RawValue;
        }

        public static bool operator >(FInt a, FInt b)
        {
            return a.RawValue > b.RawValue;
        }

        public static bool operator <=(FInt a, FInt b)
        {
            return a.RawValue <= b.RawValue;
        }

        public static bool operator >=(FInt a, FInt b)
        {
            return a.RawValue >= b.RawValue;
        }

        public static bool operator >(FInt a, int b)
        {
            return a > Create(b, true);
        }

        public static bool operator <(FInt a, int b)
        {
            return a < Create(b, true);
        }

        public static bool operator <=(FInt a, int b)
        {
            return a <= Create(b, true);
        }

        public static bool operator >=(FInt a, int b)
        {
            return a >= Create(b, true);
        }

        public override bool Equals(object obj)
        {
            return obj is FInt && ((FInt)obj).RawValue == RawValue;
        }

        public override int GetHashCode()
        {
            return RawValue.GetHashCode();
        }
    }
}

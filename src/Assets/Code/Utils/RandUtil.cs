/*
 * Draws integers from a cryptographic generator, turning four random bytes into an int and folding
 * negatives to positive.
 */
using System;
using System.Security.Cryptography;

namespace NorvaDex.Utils
{
	public sealed class RandUtil
	{
		private RandUtil() {}

		private static RNGCryptoServiceProvider rngp = new RNGCryptoServiceProvider();
		private static byte[] rb = new byte[4];

		public static int Next()
		{
			rngp.GetBytes(rb);
			int value = BitConverter.ToInt32(rb, 0);
			return value < 0 ? -value : value;
		}

		public static int Next(int max)
		{
			rngp.GetBytes(rb);
			int value = BitConverter.ToInt32(rb, 0);
			// Example: max 5 and a raw value of -13 give -13 % 6 = -1, which is returned as 1.
			// Results lie in 0..max.
			value %= max + 1;
			return value < 0 ? -value : value;
		}

		public static int Next(int min, int max)
		{
			return Next(max - min) + min;
		}
	}
}

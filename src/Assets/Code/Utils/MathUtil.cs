/*
 * Holds small float helpers for tolerance comparison and range wrapping.
 */
namespace NorvaDex.Utils
{
	public sealed class MathUtil
	{
		private MathUtil() {}

		public static bool Approximately(float a, float b, float threshold = 1f)
		{
			float diff = a - b;
			return diff < threshold && diff > -threshold;
		}

		/// <summary>
		/// Removes whole multiples, truncating toward zero: 7 with 3 gives 1, -7 gives -1, and
		/// exactly 3 is returned unchanged.
		/// </summary>
		public static float RoundBetween(float current, float round)
		{
			round = round < 0f ? -round : round;
			if (current > round || current < -round)
			{
				int times = (int)(current / round);
				return current - round * times;
			}
			return current;
		}
	}
}

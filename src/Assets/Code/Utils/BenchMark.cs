/*
 * Calls a callback the given number of times in a row and logs the total elapsed milliseconds
 * measured by a Stopwatch.
 */
using System.Diagnostics;

namespace NorvaDex.Utils
{
	public sealed class BenchMark
	{
		private BenchMark() {}

		public static void Test(int count, IceDelegates.VOID_NON_PARAMS_FUNC f)
		{
			Stopwatch watch = Stopwatch.StartNew();
			for (int i = 0; i < count; i++)
				f();
			watch.Stop();
			UnityEngine.Debug.Log(f.ToString() + " cost : " + watch.ElapsedMilliseconds + " ms.");
		}
	}
}

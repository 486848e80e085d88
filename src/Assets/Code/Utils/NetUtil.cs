/*
 * Pings one of two fixed addresses chosen at random. After one second a finished ping counts as
 * connected; otherwise it retries up to pingCount more times. The result is then reported and
 * stored for isConnectOk.
 */
using UnityEngine;

namespace NorvaDex.Utils
{
	public sealed class NetUtil
	{
		private NetUtil() {}

		private static bool _isConnectOk = false;
		private static readonly string[] PING_IPS = new string[] { "8.8.8.8", "8.8.4.4" };

		public static void checkConnection(System.Action<bool> onResult = null, int pingCount = 3)
		{
			Ping ping = new Ping(PING_IPS[Random.Range(0, PING_IPS.Length)]);
			IceTimer.Start(1f, 1, null, () =>
			{
				_isConnectOk = ping.isDone;
				if (!_isConnectOk && pingCount-- > 0)
					checkConnection(onResult, pingCount);
				else if (onResult != null)
					onResult(_isConnectOk);
				ping.DestroyPing();
			}, true);
		}

		public static bool isConnectOk
		{
			get { return _isConnectOk; }
		}
	}
}

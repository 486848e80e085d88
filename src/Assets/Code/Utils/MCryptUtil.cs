/*
 * Hashes the ASCII bytes of a string with MD5 and returns 32 uppercase hex characters, two per
 * byte.
 */
using System.Security.Cryptography;
using System.Text;

namespace NorvaDex.Utils
{
	public sealed class MCryptUtil
	{
		private MCryptUtil() {}

		public static string Md5(string input)
		{
			MD5 md5 = MD5.Create();
			// ASCII encoding replaces non-ASCII characters with '?' before hashing.
			byte[] inputBytes = Encoding.ASCII.GetBytes(input);
			byte[] hash = md5.ComputeHash(inputBytes);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
				sb.Append(hash[i].ToString("X2"));
			return sb.ToString();
		}
	}
}

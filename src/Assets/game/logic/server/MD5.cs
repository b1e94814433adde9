/*
 * Hashes the UTF-8 bytes of a string with the framework's MD5 and returns the 16-byte digest as 32
 * lowercase hex characters, which OfflineServer compares with recorded data hashes.
 */
using System.Security.Cryptography;
using System.Text;

namespace Assets.game.logic.server
{
	static class MD5
	{
		public static string Calculate(string input)
		{
			var hasher = System.Security.Cryptography.MD5.Create();
			byte[] inputBytes = Encoding.UTF8.GetBytes(input);
			byte[] hashBytes = hasher.ComputeHash(inputBytes);

			var sb = new StringBuilder();
			for (int i = 0; i < hashBytes.Length; i++)
			{
				sb.Append(hashBytes[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}
}

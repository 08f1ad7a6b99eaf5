/*
 * Returns in ucCheckSum the SHA-1 digest of the first uiContextSize bytes of pContext, replacing
 * the caller's array.
 */
using System.Security.Cryptography;

namespace GLib
{
	public static class GUtSha1
	{
		//[返回校验码]
		public static bool GetSHA1CheckSum(byte[] pContext,int uiContextSize,ref byte[] ucCheckSum)
		{
			var hashAlg = System.Security.Cryptography.SHA1.Create();
			ucCheckSum = hashAlg.ComputeHash(pContext,0, uiContextSize);
			return true;
		}
	}
} //namespace GLib

/*
 * AES key sizes, each valued at its key length in bits.
 */
namespace GLib.Network
{
	public enum AESKeySize
	{
		AESKeySize_128Bits = 128,
		AESKeySize_192Bits = 192,
		AESKeySize_256Bits = 256,
	}
}

// The namespace the channels take their crypto from; the crypto classes themselves are GUtAes and GUtCrc32 (GLib) and GNwEncryptor (GLib.Network).
namespace GLib.Security.Crypto
{
}

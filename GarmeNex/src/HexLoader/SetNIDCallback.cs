/*
 * Delegate for a callback that carries a text with two byte arrays.
 */
namespace GarmeNex.HexLoader
{
	internal delegate void SetNIDCallback(string text, byte[] nid, byte[] pid);
}

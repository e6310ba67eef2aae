/*
 * Delegate for a callback that receives a single string.
 */
namespace GarmeNex.Dialogs
{
	internal delegate void SetTextCallback(string text);
}

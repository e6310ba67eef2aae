/*
 * Declares three file action values: Undefine, CreateNew and Open.
 */
namespace Telvanor.GUI.Config.Forms
{
	public enum FileAction
	{
		Undefine,
		CreateNew,
		Open,
	}
}

using Core;
using Telvanor.GUI.Common.TreeEnvironment;
using Engine;

internal sealed partial class FirmwareUpdateIcon
{
	/// <summary>Есть ли для прошивки устройства узла более новая версия в файле прошивок</summary>
	private static bool IsUpdateAvailable(TreeEntity entity, out int version)
	{
		// Stays -1 when there is no device info or no updater, so callers must check the result
		// before using version.
		version = -1;
		DeviceCustomInfo info = entity == null || entity.CustomNode == null ? null : entity.CustomNode.Info as DeviceCustomInfo;
		if (info == null || ApplicationManager.Instance.FirmwareUpdater == null)
		{
			return false;
		}
		return ApplicationManager.Instance.FirmwareUpdater.UpdateAvailable(info.FirmwareVersion, info.Type, info.SubType, out version);
	}
}

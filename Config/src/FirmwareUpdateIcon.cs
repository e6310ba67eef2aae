/*
 * Tree-node state icon that shows the update-available image only for nodes that pass
 * IsUpdateAvailable, and starts a programmer run for that node when clicked. The same check
 * controls the icon's visibility, the click action and the nested tooltip provider, which puts the
 * returned version into a localized message.
 */
using System;
using System.Drawing;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Telvanor.Configuration;
using Telvanor.GUI.Common.TreeEnvironment;
using Engine;
using Localization;

internal sealed partial class FirmwareUpdateIcon : NodeStateIcon
{
	protected override Image GetIcon(TreeNodeAdv node)
	{
		return Resources2.UpdateAvailable;
	}

	protected override void OnIsVisibleValueNeeded(NodeControlValueEventArgs args)
	{
		TreeEntity entity = (TreeEntity)args.Node.Tag;
		int version;
		// The version output is ignored here; only the boolean decides whether the icon is
		// visible.
		args.Value = IsUpdateAvailable(entity, out version);
	}

	public override void MouseDown(TreeNodeAdvMouseEventArgs args)
	{
		base.MouseDown(args);
		TreeEntity entity = args.Node.Tag as TreeEntity;
		if (entity == null)
		{
			return;
		}
		int version;
		if (!IsUpdateAvailable(entity, out version))
		{
			return;
		}
		// The firmware file name is stored as a configuration parameter before the programmer run
		// is started for the node's Guid.
		Configuration.Instance.SetParameter(StringTable.Get(-625383879), ApplicationManager.Instance.FirmwareUpdater.GetFirmwareFileName());
		ApplicationManager.Instance.GetProgrammer().Run(new Guid(StringTable.Get(-625383920)), entity.CustomNode.Guid, null);
	}

	private sealed class NodeToolTipProvider : IToolTipProvider
	{
		public string GetToolTip(TreeNodeAdv node, NodeControl nodeControl)
		{
			TreeEntity entity = (TreeEntity)node.Tag;
			int version;
			if (FirmwareUpdateIcon.IsUpdateAvailable(entity, out version))
			{
				return string.Format(LocString.KeyToString(StringTable.Get(-625383820)), version);
			}
			return string.Empty;
		}
	}
}

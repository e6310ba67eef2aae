/*
 * Decides which model nodes become tree rows in the management view mode. The root is skipped,
 * systems are always added, and a segment is added only when it appears in the segments assigned
 * to the current user.
 */
using System;
using System.Linq;
using Telvanor.GUI.Common.TreeEnvironment;
using Core.tree;
using Engine.Controls.Common;
using Engine;
using System.Windows.Forms;
using Localization;
using Telvanor.Configuration;

namespace Telvanor.GUI.Management.Forms.NavigationTree
{
	public sealed class Visitor : CommonControlVisitor
	{
		public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
			: base(treeModel, nodes, control, holder)
		{
			base.viewMode = (int)Core.Commands.ViewMode.Managment;
		}

		public override void Visit(TreeEntity context, RootTreeNode node)
		{
			base.SkipNode(context, node);
		}

		public override void Visit(TreeEntity context, SystemTreeNode node)
		{
			base.AddNewNode(context, node);
		}

		public override void Visit(TreeEntity context, SegmentTreeNode node)
		{
			DataController dataController = ApplicationManager.Instance.GetDataController();
			if(dataController.GetSegmentsForUser(this, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid()).Contains(node.Guid))
				base.AddNewNode(context, node);
		}
	}
}

/*
 * Sorts devices added under this node into containers. The info-based AddNode indexes existing
 * expander children by number. It then either creates a container for the new info (expander,
 * router or line) or hands the info to the expander whose number equals its ExpNum. The key-based
 * AddNode always creates a new expander. Both copy the parent, system and segment links before
 * renaming.
 */
namespace Core.tree
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;

	public class RropTreeNode : SegmentDevTreeNode
	{

		#region Public Properties
		public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
		{
			// The cast routes the visit to the SegmentDevTreeNode overload.
			visitor.Visit(context, (SegmentDevTreeNode)this);
		}

		#endregion Public Properties

		#region public Node Methods
		public override CustomTreeNode AddNode(
			string name,
			BaseCustomInfo newInfo)
		{
			CustomTreeNode expander = null;

			// Поиск контейнера с данным устройством
			Dictionary<int, StreletcExpanderTreeNode> dict = new Dictionary<int, StreletcExpanderTreeNode>();
			// Two expander children with the same number make Dictionary.Add throw
			// ArgumentException.
			foreach (CustomTreeNode node in Nodes)
			{
				if (node is StreletcExpanderTreeNode)
					dict.Add(node.Info.Number, node as StreletcExpanderTreeNode); 
			}
			CustomTreeNode targetNode = null;

			// Определяем контейнер, в котором будет создаваться новый объект
			BaseStreletcInfo sInfo = newInfo as BaseStreletcInfo;
			if (sInfo != null)
			{
				switch (sInfo.Type)
				{
					case DeviceType.S2000_KBZ_I:
					case DeviceType.S2000_BKI:
					case DeviceType.S2000_KACT:
						{
							// A paired control device reuses the expander with its number, or gets
							// a new one, and its local partition is reset to 0. A reused expander
							// has its Info replaced below. Other logic types get a new router
							// node.
							if (sInfo.LogickType == StreletcLogickType.PairControlDevice)
							{
								if (!dict.ContainsKey(sInfo.Number))
									expander = new StreletcExpanderTreeNode();
								else
									expander = dict[sInfo.Number];
								sInfo.LocalPartition = 0;
							}
							else
							{
								expander = new StreletcRouterTreeNode();
							}
						} break;
					default:
						{
							// Other device types go to the expander whose number equals their
							// ExpNum, and that expander adds them itself. With no match, expander
							// stays null and the method returns null.
							if (dict.ContainsKey(sInfo.ExpNum))
							{
								targetNode = dict[sInfo.ExpNum];
								return targetNode.AddNode(string.Empty, sInfo);
							}
						} break;
				}
			}
			else
			{
				// Info that is not a BaseStreletcInfo always gets a line node.
				expander = new LineS1TreeNode();
			}
            
			if (expander == null)
				return null;

			expander.Info = newInfo;
			expander.TypeWeight = newInfo.TypeWeight();
			expander.ItemWeight = newInfo.ItemWeight();
			if (sInfo != null)
				(expander.Info as BaseStreletcInfo).ExpNum = newInfo.Number;

			expander.CustomAddres = newInfo.Number.ToString();
			expander.ParentNode = this;
			// This first rename uses an empty name and runs before System, Segment and InfoID are
			// set. The final rename below applies the real name.
			expander.RenameNode(string.Empty, false);

			expander.ParentNode = this;
			expander.ParentGuid = this.Guid;
			if (this.System != null)
			{
				expander.System = this.System;
				expander.SystemGuid = this.SystemGuid;
			}

			if (this.Segment != null)
			{
				expander.Segment = this.Segment;
				expander.SegmentGuid = this.SegmentGuid;
			}

			if (newInfo.TableID > 0)
				expander.InfoID = newInfo.TableID;
			
			expander.RenameNode(name, false);

			return expander;
		}

		public override CustomTreeNode AddNode(string name, string key)
		{
			StreletcExpanderTreeNode node = new StreletcExpanderTreeNode();
			// The info type comes from the key alone; no container lookup is done here.
			BaseCustomInfo newInfo = InfoCreator.CreateByType(key, node);
			node.Info = newInfo;
			node.TypeWeight = newInfo.TypeWeight();
			node.ItemWeight = newInfo.ItemWeight();
			node.ParentNode = this;
			node.ParentGuid = this.Guid;
			if (this.System != null)
			{
				node.System = this.System;
				node.SystemGuid = this.SystemGuid;
			}

			if (this.Segment != null)
			{
				node.Segment = this.Segment;
				node.SegmentGuid = this.SegmentGuid;
			}

			node.RenameNode(name, false);
			return node;
		}
		#endregion Public Node Methods
	}
}

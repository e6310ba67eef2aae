/*
 * Adds line children to a segment device. The key-based AddNode accepts only signal-line types and
 * splits them into BSL children and start signal lines. It caps each kind, gives the child the
 * lowest free number, and copies parent, system and segment links. The info-based AddNode reuses a
 * Bshes8 trail or BSL child with the same number, or else creates a node for known types. Each
 * successful add ends by calling DropProgrammed on this device.
 */
namespace Core.tree
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;

	public class SegmentDevTreeNode : DeviceTreeNode, IProgrammable
	{
		#region Class Fields
		private SystemAddres addres;

		#endregion Class Fields

		#region Public Properties
		public override void AcceptVisitor<T>(T context, Utils.IVisitor<T> visitor)
		{
			visitor.Visit(context, this);
		}

		public bool Load()
		{
			return true;
		}

		public SystemAddres Addres
		{
			get { return this.addres; }
			set { this.addres = value; }
		}

		#endregion Public Properties

		#region GetFreeNumber
		/// <summary>
		/// Starts from the numbers 1 to 240 and removes those held by BSL children, then returns
		/// the smallest left. For example, children numbered 1, 2 and 4 give 3.
		/// </summary>
		private int GetFreeAddr()
		{
			List<int>  rez = new List<int>();
			for (int i = 1; i <= 240; i++)
			{
				rez.Add(i);
			}

			foreach (TreeNode node in this.Nodes)
			{
				BSLChildTreeNode bslNode = node as BSLChildTreeNode;
				if (bslNode != null)
				{
					// Numbers outside 1 to 240 are not in the list, so Remove simply returns false
					// for them.
					rez.Remove(bslNode.Info.Number);
				}
			}

			// This throws when all 240 numbers are taken.
			if(rez.Count == 0)
				throw new MaxElementCountExceededException(
					LocString.KeyToString(LocKey.MSGMaxBSLCountExceeded_Text), 240);

			return rez[0];
		}

		private int GetFreeSigLineAddr()
		{
			List<int> rez = new List<int>();
			for (int i = 1; i <= 16; i++)
			{
				rez.Add(i);
			}

			foreach (TreeNode node in this.Nodes)
			{
				StartSigLineDevTreeNode siglineNode = node as StartSigLineDevTreeNode;
				if (siglineNode != null)
				{
					rez.Remove(siglineNode.Info.Number);
				}
			}

			if (rez.Count == 0)
				throw new MaxElementCountExceededException(
					LocString.KeyToString(LocKey.MSGMaxSigLineCountExceeded_Text), 16);

			return rez[0];
		}
		#endregion GetFreeNumber

		#region public Node Methods
		public override CustomTreeNode AddNode(string name, string key)
		{
			global::System.Type t = DevFactory.Instance.GetCustomInfoTypeByKey(key);
			// Keys whose type does not derive from SignalLinePlugClass are refused with null.
			if (!t.IsSubclassOf(typeof(SignalLinePlugClass)))
				return null;

			CustomTreeNode node;
			BaseCustomInfo newInfo;
			if (t.IsSubclassOf(typeof(BSLChildPlugClass)))
			{
				// The count check throws the same exception as GetFreeAddr, before any node or
				// info is created.
				if (Nodes.OfType<BSLChildTreeNode>().Count() >= 240)
				{
					throw new MaxElementCountExceededException(
						LocString.KeyToString(LocKey.MSGMaxBSLCountExceeded_Text), 240);
				}

				node = new BSLChildTreeNode();
				newInfo = InfoCreator.CreateByType(key, node);
				newInfo.Number = GetFreeAddr();
			}
			else
			{
				// Other signal-line types are capped at 16 start lines.
				if (Nodes.OfType<StartSigLineDevTreeNode>().Count() >= 16)
				{
					throw new MaxElementCountExceededException(
						LocString.KeyToString(LocKey.MSGMaxSigLineCountExceeded_Text), 16);
				}

				node = new StartSigLineDevTreeNode();
				newInfo = InfoCreator.CreateByType(key, node);
				newInfo.Number = GetFreeSigLineAddr();
			}

			(newInfo as DeviceCustomInfo).DeviceNumber = this.Info.Number;

			if (Info != null)
			{
				newInfo.Parent = this.Info;
			}

			node.CustomName = name;
			node.CustomAddres = newInfo.Number.ToString();
		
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

			// Runs only after the child is fully linked and renamed.
			this.DropProgrammed();

			return node;
		}

		public override CustomTreeNode AddNode(
			string name,
			BaseCustomInfo newInfo)
		{
			CustomTreeNode target = null;

			// Only Bshes8 trail and BSL child nodes are compared, by info number alone, and the
			// first match wins.
			foreach (CustomTreeNode node in this.Nodes)
			{
				Bshes8TrailTreeNode bNode = node as Bshes8TrailTreeNode;
				if (bNode != null)
				{
					if (node.Info.Number == newInfo.Number)
					{
						target = node;
						break;
					}
				}

				BSLChildTreeNode bslNode = node as BSLChildTreeNode;
				if (bslNode != null && node.Info.Number == newInfo.Number)
				{
					target = node;
					break;
				}
			}
			
			// Create
			if (target == null)
			{
				// Only these two keys produce a node here; any other key leaves target null unless
				// the BSL branch below applies.
				switch (newInfo.Key)
				{
					case "Bshes828":
						target = new Bshes8TrailTreeNode();
						target.Info = newInfo;
						break;
					case "S2xxx.Monocontact.MulticontactS2":
						{
							target = new LineS1TreeNode();
							target.Info = newInfo;
						}

						break;
				}

				// When no child matched, a BSLChildPlugClass info ends up in a new
				// BSLChildTreeNode whatever its key. Only this branch sets Parent, CustomName and
				// the weights.
				if (newInfo is Core.DeviceTypes.BSLChildPlugClass)
				{
					target = new BSLChildTreeNode();
					
					
					if (Info != null)
					{
						newInfo.Parent = this.Info;
					}

					target.CustomName = name;
					target.Info = newInfo;
					target.TypeWeight = newInfo.TypeWeight();
					target.ItemWeight = newInfo.ItemWeight();
				}
			}

			// This returns null when nothing matched and the key is not handled.
			if (target == null)
				return null;

			// A reused child keeps its own info, so the positive TableID is copied onto that
			// existing info.
			if (newInfo.TableID > 0)
				target.Info.TableID = newInfo.TableID;
			
			target.ParentNode = this;
			target.ParentGuid = this.Guid;

			if (this.System != null)
			{
				target.System = this.System;
				target.SystemGuid = this.SystemGuid;
			}

			if (this.Segment != null)
			{
				target.Segment = this.Segment;
				target.SegmentGuid = this.SegmentGuid;
			}

			target.RenameNode(name, false);

			this.DropProgrammed();

			return target;
		}
		#endregion Public Node Methods

		public override void RenameNode(string name, bool load)
		{
			this.CustomName = name;
			if (!load)
			{
				// Outside load, the address is "parent.own", so device 4 with info number 9 gives
				// "4.9".
				DeviceCustomInfo parentDevice = this.ParentNode.Info as DeviceCustomInfo;
				this.CustomAddres = string.Format("{0}.{1}", parentDevice.Number, this.Info.Number);
			}

			if (!string.IsNullOrEmpty(name))
			{
				this.Text = string.Format("{0}{1}", this.CustomKey, name);
			}
			else
			{
				this.Text =  string.Format("{0}", this.CustomKey);
			}
		}

		#region IProgrammable Members

		public bool IsProgrammed
		{
			// True only when the WasProgrammed bit is set in State; other bits are ignored.
			get { return (this.State & TreeNodeState.WasProgrammed) == TreeNodeState.WasProgrammed; }
		}
		#endregion
	}
}

/*
 * Top of the tree; it creates system nodes as its children. Both AddNode overloads build a
 * SystemTreeNode and give its info a random number. Each then links the new node to this root and
 * makes it its own system. RenameNode runs last to set the address and text.
 */
namespace Core.tree
{
	using System;
	using System.Windows.Forms;
	using System.Xml.Serialization;

	using Localization;
	using Core.Exceptions;
	using Core.DeviceTypes;

	public class RootTreeNode : CustomTreeNode
	{
		/// <summary>
		/// Seeded from the current clock ticks. One generator serves every system added under this
		/// root.
		/// </summary>
		private readonly Random rnd = new Random((int)DateTime.Now.Ticks);

		private SystemAddres addres;

		public RootTreeNode():base()
		{ }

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

		public override CustomTreeNode AddNode( 
			string name, 
			string key)
		{
			SystemTreeNode system = new SystemTreeNode();
			system.CustomName = name;
			// The key must produce a DeviceCustomInfo, because the as-cast otherwise leaves
			// newInfo null.
			DeviceCustomInfo newInfo = InfoCreator.CreateByType(key, system) as DeviceCustomInfo;

			// Next(254) returns 0 to 253, so the number lies in 1 to 254. For example, a draw of 0
			// becomes 1.
			newInfo.Number = rnd.Next(254) + 1;
			if (this.Info != null)
			{
				newInfo.Parent = this.Info;
			}
			
			system.Info = newInfo;
			system.TypeWeight = newInfo.TypeWeight();
			system.ItemWeight = newInfo.ItemWeight();
			system.ParentNode = this;
			system.ParentGuid = this.Guid;
			// A system is its own System, so children created under it copy System and SystemGuid
			// from their parent.
			system.System = system;
			system.SystemGuid = system.Guid;
			
			system.RenameNode(name, false);

			return system;
		}

		public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
		{
			SystemTreeNode system = new SystemTreeNode();
			system.CustomName = name;

			if (this.Info != null)
			{
				newInfo.Parent = this.Info;
			}
            
            // Генерация случайного адреса
            newInfo.Number = rnd.Next(254) + 1;


			// Only a positive TableID is copied; zero leaves InfoID as it was.
			if (newInfo.TableID > 0)
				system.InfoID = newInfo.TableID;

			system.CustomName = name;

			system.Info = newInfo;
			system.TypeWeight = newInfo.TypeWeight();
			system.ItemWeight = newInfo.ItemWeight();
			system.ParentNode = this;
			system.ParentGuid = this.Guid;
			system.System = system;
			system.SystemGuid = system.Guid;

			system.RenameNode(name, false);

			return system;
		}

		public override void RenameNode(string name, bool load)
		{
			this.CustomName = name;
			// The root puts the name in brackets after the key, so key "K" and name "A" give "K
			// [A]".
			this.Text = string.Format("{0} [{1}]", this.CustomKey, name);
		}
	}
}

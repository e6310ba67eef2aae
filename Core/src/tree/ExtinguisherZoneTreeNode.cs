/*
 * Tree node for an extinguisher zone: it passes itself to visitors, builds its label from key,
 * address and optional name, and exposes its info as CustomExtinguisherZone.
 */
using Core.tree.Utils;
using System;

namespace Core.tree
{
	public class ExtinguisherZoneTreeNode : OutputGroupTreeNode
	{
		public override void AcceptVisitor<T>(T context, IVisitor<T> visitor)
		{
			visitor.Visit(context, this);
		}

		public override void RenameNode(string name, bool load)
		{
			Int32 addr = 0;
			CustomName = name;

			// The address is refreshed from Info.Number only outside loading, so a loaded address
			// is kept.
			if (!load)
			{
				addr = Info.Number;

				CustomAddres = (addr).ToString();
			}

			// With key "Z" and address "3", an empty name gives "Z:3" and name "A" gives "Z:3(A)".
			if (String.IsNullOrEmpty(name))
			{
				Text = String.Format("{0}:{1}", CustomKey, CustomAddres);
			}
			else
			{
				Text = String.Format("{0}:{1}({2})", CustomKey, CustomAddres, name);
			}
		}

		public CustomExtinguisherZone ExtinguisherInfo
		{
			get
			{
				return (CustomExtinguisherZone)Info;
			}
		}

		/// <summary>
		/// Признак, отображается ли устройство на пользовательском интерфейсе.
		/// </summary>
		public override IndicatedType GetIndicatedType()
		{
			return IndicatedType.ExtinguisherGroup;
		}
	}
}

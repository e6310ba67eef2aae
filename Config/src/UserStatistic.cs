/*
 * Counts user accounts by password type, and counts user groups, for the statistics view. For the
 * system node, CollectUserGroups gathers only from SYSUserGroupTreeNode children.
 * AddUserPasswordStatistics then reports system users and groups, and AddStatisticUnits reports
 * the hardware users and groups of each segment. Passwords are sorted into static, disabled and
 * time-dependent, and any type other than the first two counts as time-dependent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvanor.GUI.Config.Controls.Statist.Elements.SomeRoutins;
using Core.tree;
using DataManager;
using Localization;

internal sealed class UserStatistic : SegmentStatisticElement
{
	/// <summary>
	/// Non-system nodes use the base collection unchanged; for the system node, each
	/// SYSUserGroupTreeNode under node.System is passed to FillDictionary with one shared
	/// dictionary.
	/// </summary>
	protected override Dictionary<Type, List<CustomTreeNode>> CollectUserGroups(CustomTreeNode node)
	{
		if (!(node is SystemTreeNode))
		{
			return base.CollectUserGroups(node);
		}
		Dictionary<Type, List<CustomTreeNode>> dictionary = new Dictionary<Type, List<CustomTreeNode>>();
		foreach (SYSUserGroupTreeNode userGroup in node.System.Nodes.OfType<SYSUserGroupTreeNode>())
		{
			this.FillDictionary(userGroup, dictionary);
		}
		return dictionary;
	}

	protected override void AddUserPasswordStatistics(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
		// Keys are matched with IsAssignableFrom, so entries stored under HWUserTreeNode or any
		// type derived from it are merged into one list.
		List<CustomTreeNode> users = nodes.Where(pair => typeof(HWUserTreeNode).IsAssignableFrom(pair.Key)).SelectMany(pair => pair.Value).ToList();
		// With no users the password unit is skipped entirely, and zero counts inside it are also
		// left out.
		if (users.Count > 0)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			int staticCount = 0;
			int disabledCount = 0;
			int timeDependentCount = 0;
			foreach (CustomTreeNode node in users)
			{
				HWUserTreeNode hWUserTreeNode = (HWUserTreeNode)node;
				if (hWUserTreeNode.UserInfo.PasswordType == PasswordType.DISABLED)
				{
					disabledCount++;
				}
				else if (hWUserTreeNode.UserInfo.PasswordType == PasswordType.STATIC)
				{
					staticCount++;
				}
				else
				{
					timeDependentCount++;
				}
			}
			if (staticCount > 0)
			{
				dictionary.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_STATIC"), staticCount);
			}
			if (disabledCount > 0)
			{
				dictionary.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_DISABLED"), disabledCount);
			}
			if (timeDependentCount > 0)
			{
				dictionary.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_TIME_DEPENDENT"), timeDependentCount);
			}
			this.statisticUnit.items.Add(dictionary, new UnitOptions(LocString.KeyToString(StringTable.Get(-625384557)), null));
		}
		// Only SYSUserGroupTreeNode entries count as groups here, and the unit is added only when
		// there is at least one.
		int groupCount = 0;
		if (nodes.ContainsKey(typeof(SYSUserGroupTreeNode)))
		{
			groupCount += nodes[typeof(SYSUserGroupTreeNode)].Count;
		}
		if (groupCount > 0)
		{
			this.statisticUnit.items.Add(new Dictionary<string, int>
			{
				{
					LocString.KeyToString("STR_SPRUT_USER_GROUPS"),
					groupCount
				}
			}, new UnitOptions(LocString.KeyToString(StringTable.Get(-625384655)), null));
		}
	}

	protected override void AddStatisticUnits(IDictionary<Type, List<CustomTreeNode>> nodes)
	{
		// Unlike the system pass, keys are matched exactly and HWUserTreeNode entries take
		// precedence: Bshes8HWUserTreeNode entries are counted only when there is no
		// HWUserTreeNode key, so the two are never added together.
		if (nodes.ContainsKey(typeof(HWUserTreeNode)))
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			int staticCount = 0;
			int disabledCount = 0;
			int timeDependentCount = 0;
			foreach (CustomTreeNode node in nodes[typeof(HWUserTreeNode)])
			{
				HWUserTreeNode hWUserTreeNode = (HWUserTreeNode)node;
				if (hWUserTreeNode.UserInfo.PasswordType == PasswordType.DISABLED)
				{
					disabledCount++;
				}
				else if (hWUserTreeNode.UserInfo.PasswordType == PasswordType.STATIC)
				{
					staticCount++;
				}
				else
				{
					timeDependentCount++;
				}
			}
			// Example: users with STATIC, STATIC and some third type give static 2 and
			// time-dependent 1, with no disabled row.
			if (staticCount > 0)
			{
				dictionary.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_STATIC"), staticCount);
			}
			if (disabledCount > 0)
			{
				dictionary.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_DISABLED"), disabledCount);
			}
			if (timeDependentCount > 0)
			{
				dictionary.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_TIME_DEPENDENT"), timeDependentCount);
			}
			this.statisticUnit.items.Add(dictionary, new UnitOptions(LocString.KeyToString("STR_SPRUT_HW_USERS"), null));
		}
		else if (nodes.ContainsKey(typeof(Bshes8HWUserTreeNode)))
		{
			Dictionary<string, int> dictionary2 = new Dictionary<string, int>();
			int staticCount = 0;
			int disabledCount = 0;
			int timeDependentCount = 0;
			foreach (CustomTreeNode node in nodes[typeof(Bshes8HWUserTreeNode)])
			{
				Bshes8HWUserTreeNode bshes8HWUserTreeNode = (Bshes8HWUserTreeNode)node;
				if (bshes8HWUserTreeNode.UserInfo.PasswordType == PasswordType.DISABLED)
				{
					disabledCount++;
				}
				else if (bshes8HWUserTreeNode.UserInfo.PasswordType == PasswordType.STATIC)
				{
					staticCount++;
				}
				else
				{
					timeDependentCount++;
				}
			}
			if (staticCount > 0)
			{
				dictionary2.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_STATIC"), staticCount);
			}
			if (disabledCount > 0)
			{
				dictionary2.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_DISABLED"), disabledCount);
			}
			if (timeDependentCount > 0)
			{
				dictionary2.Add(LocString.KeyToString("STR_SPRUT_PASSWORD_TYPE_TIME_DEPENDENT"), timeDependentCount);
			}
			this.statisticUnit.items.Add(dictionary2, new UnitOptions(LocString.KeyToString("STR_SPRUT_HW_USERS"), null));
		}
		int groupCount = 0;
		// Hardware group counts follow the same either-or rule, while SYSUserGroupTreeNode groups
		// are added on top; two HW groups and one system group give 3.
		if (nodes.ContainsKey(typeof(HWUserGroupTreeNode)))
		{
			groupCount += nodes[typeof(HWUserGroupTreeNode)].Count;
		}
		else if (nodes.ContainsKey(typeof(Bshes8HWUserGroupTreeNode)))
		{
			groupCount += nodes[typeof(Bshes8HWUserGroupTreeNode)].Count;
		}
		if (nodes.ContainsKey(typeof(SYSUserGroupTreeNode)))
		{
			groupCount += nodes[typeof(SYSUserGroupTreeNode)].Count;
		}
		if (groupCount > 0)
		{
			this.statisticUnit.items.Add(new Dictionary<string, int>
			{
				{
					LocString.KeyToString("STR_SPRUT_USER_GROUPS"),
					groupCount
				}
			}, new UnitOptions(LocString.KeyToString("STR_BSHESS_SCADA_USERS"), null));
		}
	}
}

/*
 * A user-group node for BS-Hes-8HW.01 that builds child user nodes. When only a key is given, it
 * gives the new user the lowest free identifier from 0 to 31 across the whole segment. Both
 * AddNode overloads set up the child the same way. They link its info to this group's info, copy
 * the weights, and set the parent, system and segment references with their GUIDs, then call
 * RenameNode with load false. The new node is returned but not added to Nodes here, so inserting
 * it into the tree is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Core.Exceptions;

using Localization;

namespace Core.tree
{
    /// <summary>Класс узла дерева «Группа пользователей BS-Hes-8HW.01».</summary>
    public class Bshes8HWUserGroupTreeNode : HWUserGroupTreeNode
    {
        #region CustomTreeNode Member

        /// <summary>Выбрать доступный идентификатор.</summary>
        /// <param name="newInfo">Параметры.</param>
        private void SelectIdentifier(BaseCustomInfo newInfo)
        {
            // Every identifier from 0 to 31 starts as a candidate. Those already in use are
            // removed below.
            List<int> numbers = new List<int>();

            for (int i = 0; i < 32; i++)
            {
                numbers.Add(i);
            }

            SegmentTreeNode segmentTreeNode = Segment;
            if (segmentTreeNode != null)
            {
                // Every user group in the segment is scanned, not just this one, so identifiers
                // stay unique across the segment. With no segment, all 32 numbers stay free.
                foreach (TreeNode groupNode in segmentTreeNode.Nodes)
                {
                    if (!(groupNode is HWUserGroupTreeNode))
                    {
                        continue;
                    }

                    foreach (TreeNode node in groupNode.Nodes)
                    {
                        // Only Bshes8HWUserTreeNode children reserve a number. Other user node
                        // types in the groups are ignored.
                        if (node is Bshes8HWUserTreeNode)
                        {
                            // List.Remove drops only the first match and does nothing when the
                            // number is absent, so an out-of-range or repeated number does no
                            // harm.
                            numbers.Remove(((Bshes8HWUserTreeNode)node).Info.Number);
                        }
                    }
                }
            }

            // This is reached only when all 32 identifiers are taken, and the exception carries
            // the limit 32.
            if (numbers.Count == 0)
            {
                throw new MaxElementCountExceededException(LocString.KeyToString(@"ManyIsTooManyHWUserGroups"), 32);
            }

            // The lowest free number wins. With 0, 1 and 3 taken, the pool starts at 2, so the new
            // user gets 2.
            newInfo.Number = numbers[0];
        }

        /// <summary>Добавить дочерний узел.</summary>
        /// <param name="name">Название.</param>
        /// <param name="newInfo">Параметры.</param>
        /// <returns>Ссылка на добавленный узел.</returns>
        public override CustomTreeNode AddNode(string name, BaseCustomInfo newInfo)
        {
            HWUserTreeNode newNode;
            // Only this exact key string creates a BS-Hes-8 user node, and any other key creates a
            // plain HWUserTreeNode. This overload chooses no identifier, so the number in newInfo
            // is kept as passed in.
            if (newInfo.Key == @"Пользователь БШС-8")
            {
                newNode = new Bshes8HWUserTreeNode();
            }
            else
            {
                newNode = new HWUserTreeNode();
            }

            if (Info != null)
            {
                newInfo.Parent = Info;
            }

            newNode.CustomName = name;
            newNode.Info = newInfo;
            newNode.TypeWeight = newInfo.TypeWeight();
            newNode.ItemWeight = newInfo.ItemWeight();

            // The child inherits this node's parent, system and segment links with their GUIDs.
            // System and segment stay unset when this node has none.
            newNode.ParentNode = this;
            newNode.ParentGuid = Guid;

            if (System != null)
            {
                newNode.System = System;
                newNode.SystemGuid = SystemGuid;
            }

            if (Segment != null)
            {
                newNode.Segment = Segment;
                newNode.SegmentGuid = SegmentGuid;
            }

            newNode.RenameNode(name, false);
            return newNode;
        }

        /// <summary>Добавить дочерний узел.</summary>
        /// <param name="name">Название.</param>
        /// <param name="key">Ключ.</param>
        /// <returns>Ссылка на добавленный узел.</returns>
        public override CustomTreeNode AddNode(string name, string key)
        {
            // "User" is treated as an alias for the full key. Any other key returns null and
            // creates no node.
            key = key.Equals(@"User") ? @"Пользователь БШС-8" : key;
            if (key != @"Пользователь БШС-8")
            {
                return null;
            }

            CustomTreeNode newNode = new Bshes8HWUserTreeNode();
            BaseCustomInfo newInfo = InfoCreator.CreateByType(@"Пользователь БШС-8", newNode);
            // The identifier is chosen before the node is linked, so a full segment throws before
            // the new node is attached to anything here.
            SelectIdentifier(newInfo);

            if (Info != null)
            {
                newInfo.Parent = Info;
            }

            // Besides the usual setup, the new user's group number is set to this group's own info
            // number.
            newNode.CustomName = name;
            newNode.Info = newInfo;
            ((HWUserTreeNode)newNode).UserInfo.GroupNumber = Info.Number;
            newNode.TypeWeight = newInfo.TypeWeight();
            newNode.ItemWeight = newInfo.ItemWeight();

            newNode.ParentNode = this;
            newNode.ParentGuid = Guid;

            if (System != null)
            {
                newNode.System = System;
                newNode.SystemGuid = SystemGuid;
            }

            if (Segment != null)
            {
                newNode.Segment = Segment;
                newNode.SegmentGuid = SegmentGuid;
            }

            newNode.RenameNode(name, false);
            return newNode;
        }
        #endregion
    }
}

/*
 * Adds hardware user nodes under a user group. It takes the first selected node and finds its
 * group, which is either the node itself or its first upward related element. It asks the data
 * container to add the requested number of nodes with the info key from AddParams, then calls
 * DropStartIfHas on the group. An empty selection, parameters that are not AddParams, or no group
 * found end the command without changes; exceeding the element limit is shown as a warning.
 */
namespace Engine.Commands.HWUsers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using Core;
    using Core.Commands.Params;
    using Core.Common;
    using Core.Exceptions;
    using Core.tree;

    using Localization;

    using MessageBox = Core.MessageBox;

    /// <summary>
    /// Hardware user add command.
    /// </summary>
    public class AddUser : AddNode
    {
        public AddUser()
        {
        }

        public AddUser(string key)
            : base(key)
        {
        }

        public AddUser(string key, Core.Common.ApplicationType appType)
            : base(key, appType)
        {
        }

        /// <summary>
        /// Returns icon key.
        /// </summary>
        /// <returns>Icon key.</returns>
        public override string GetIconKey()
        {
            return "Engine.Images.Twin.ico";
        }

        /// <summary>
        /// Info key
        /// </summary>
        public override string InfoKey
        {
            get
            {
                // The setter ignores assignments, so InfoKey always reads "DevInfo_SYS_USER".
                return "DevInfo_SYS_USER";
            }
            set
            {
            }
        }

        /// <summary>
        /// Class-specific command process.
        /// </summary>
        /// <param name="nodesGuid"> Selected nodes guid. </param>
        /// <param name="parameters">Parameters.</param>
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            if (!nodesGuid.Any())
            {
                return;
            }

            var addParams = parameters as AddParams;
            if (addParams == null)
            {
                return;
            }

            var count = addParams.Count;
            try
            {
                if (count <= 0)
                {
                    // A count of zero or less is treated as one, so a Count of -3 adds a single
                    // node.
                    count = 1;
                }

                if (count <= 0)
                {
                    Core.MessageBox.Show("ErrorWrongAddCount", LocString.KeyToString("Attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                if (nodesGuid.Any())
                {
                    // Only the first selected node decides the parent group; any other selected
                    // nodes are ignored.
                    var parentNode = this.GetParentGroup(nodesGuid.First().NodeGuid);
                    if (parentNode == null)
                    {
                        return;
                    }

                    // The info key comes from AddParams, not from this command's InfoKey property.
                    this.dc.AddNodes(this, parentNode.Guid, string.Empty, addParams.InfoKey, count);
                    ((HWUserGroup)parentNode.Info).DropStartIfHas();
                }
            }
            catch (MaxElementCountExceededException exception)
            {
                MessageBox.Show(exception.Message, LocString.KeyToString("Attention"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private CustomTreeNode GetParentGroup(Guid nodeGuid)
        {
            // The node itself counts as the group when its Info is HWUserGroup. Otherwise only the
            // first upward related element is checked, one level up, and null is returned when
            // that is not a group either.
            var result = this.dc.GetNode(this, nodeGuid);
            if (result.Info as Core.HWUserGroup != null)
            {
                return result;
            }

            if (result.Info.GetRelatedElementsUp().Any())
            {
                var parent = this.dc.GetNode(this, result.Info.GetRelatedElementsUp().First());
                if (parent.Info as Core.HWUserGroup != null)
                {
                    return parent;
                }
            }

            return null;
        }
    }
}

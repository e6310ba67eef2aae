/*
 * Builds the outputs-configuration tree view. The root is skipped and systems and segments are
 * added as is. Each output group, alert zone and extinguisher zone gets an entity that holds its
 * relay outputs together with the device chain leading to each one. For each zone, child GUIDs are
 * resolved through the controller and non-relay entries are ignored. The AddNode pair then
 * rebuilds each relay's ancestor path, sharing one dictionary per zone so common ancestors are
 * created once.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.tree;
using Engine.Controls.Common;
using Engine;
using Telvanor.GUI.Common.TreeEnvironment;

namespace Telvanor.GUI.Common.Visitors.Relays
{
    public sealed class Visitor : CommonControlVisitor
    {
        public Visitor(CommonTreeModel treeModel, NodesList nodes, DataController control, TreeHolder holder)
            : base(treeModel, nodes, control, holder)
        {
            viewMode = (int)Consts.ViewModes.OutputsConfig;
        }

        public override void Visit(TreeEntity context, RootTreeNode node)
        {
            SkipNode(context, node);
        }

        public override void Visit(TreeEntity context, SystemTreeNode node)
        {
            AddNewNode(context, node);
        }

        public override void Visit(TreeEntity context, SegmentTreeNode node)
        {
            AddNewNode(context, node);
        }

        /// <summary>
        /// Recurses up the parent chain first, so ancestors are created before the node, and moves
        /// layer by ref to the entity each level hangs under. Example: relays R1 and R2 under
        /// device D inside segment device S. R1 creates S, D and R1 under the zone. For R2 the
        /// lookup of D hits the dictionary, layer becomes D's entity, and only R2 is added.
        /// </summary>
        private void AddNode(IDictionary<Guid, TreeEntity> dictionary, CustomTreeNode node, ref TreeEntity layer)
        {
            // A null layer ends the chain without adding anything.
            if (layer == null) return;
            if (dictionary.ContainsKey(node.Guid))
            {
                layer = dictionary[node.Guid];
                return;
            }

            int cnt;
            // Segment control and segment device nodes end the upward recursion. One whose
            // HasOwnRelays reports exactly one relay gets no level, so its children hang directly
            // under the current layer.
            if (node is SegmentControlTreeNode || node is SegmentDevTreeNode)
            {
                if (node.Info.HasOwnRelays(out cnt) && cnt == 1) return;
                layer = AddNewNode(layer, node, false);
                dictionary.Add(layer.Guid, layer);
                return;
            }

            var node_parent = controller.GetNode(this, node.ParentGuid) as CustomTreeNode;

            AddNode(dictionary, node_parent, ref layer);

            var node_expander = node as StreletcSensorTreeNode;
            // Sensor and BSL child devices with at most one own relay, and RROP alert relays,
            // likewise get no level of their own.
            if (node_expander != null && node_expander.GetDeviceInfo().HasOwnRelays(out cnt) && cnt <= 1) return;



            var node_input = node as BSLChildTreeNode;
            if (node_input != null && node_input.GetDeviceInfo().HasOwnRelays(out cnt) && cnt <= 1) return;

            if (node is StrelecRROPAlertRelay) return;

            layer = AddNewNode(layer, node, false);
            dictionary.Add(layer.Guid, layer);
        }

        private void AddNode(TreeEntity entity, IDictionary<Guid, TreeEntity> dictionary, CustomTreeNode layer)
        {
            // The entity argument is a local copy, so the ref updates stay inside this call and
            // each relay of a zone starts again from the zone entity.
            AddNode(dictionary, layer, ref entity);
        }

        // Группа выходов
        public override void Visit(TreeEntity context, RelayGroupTreeNode node)
        {
            var visited = new Dictionary<Guid, TreeEntity>();
            var entity = AddNewNode(context, node);
            foreach (var guid in node.GetChildEntities())
            {
                var result = controller.GetNode(this, guid);
                var result_relay = result as RelayOutputNode;
                if (result_relay != null)
                    AddNode(entity, visited, result_relay);
            }
        }

        public override void Visit(TreeEntity context, AlertZoneTreeNode node)
        {
            var visited = new Dictionary<Guid, TreeEntity>();
            var entity = AddNewNode(context, node);
            foreach (var guid in node.GetChildEntities())
            {
                var result = controller.GetNode(this, guid);
                var result_relay = result as RelayOutputNode;
                if (result_relay != null)
                    AddNode(entity, visited, result_relay);
            }
        }

        public override void Visit(TreeEntity context, ExtinguisherZoneTreeNode node)
        {
            var visited = new Dictionary<Guid, TreeEntity>();
            var entity = AddNewNode(context, node);
            foreach (var guid in node.GetChildEntities())
            {
                var result = controller.GetNode(this, guid);
                var result_relay = result as RelayOutputNode;
                if (result_relay != null)
                    AddNode(entity, visited, result_relay);
            }
        }
    }
}

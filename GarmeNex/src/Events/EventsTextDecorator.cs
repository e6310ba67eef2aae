/*
 * Builds a display label for tree nodes by visiting them with this decorator. Run hands the
 * decorator to the node's AcceptVisitor and returns the text built by the visit. The overload with
 * description set to false strips the " (CustomName)" suffix from that text.
 */
using Core.tree;
using Core.tree.Utils;
using Engine.Utils.TextGenerators;

namespace GarmeNex.Events
{
    internal class EventsTextDecorator : TextDecorator
    {
        public static string Run(CustomTreeNode customNode)
        {
            var decorator = new EventsTextDecorator();
            customNode.AcceptVisitor("", decorator);
            return decorator.Name;
        }

        /// <summary>
        /// When description is false, the " (CustomName)" part is removed. For example, the label
        /// "3 12 (Door)" becomes "3 12". The node's CustomName is used for the match, so the
        /// visited node's name is what gets stripped.
        /// </summary>
        public static string Run(CustomTreeNode customNode, bool description)
        {
            var decorator = new EventsTextDecorator();
            customNode.AcceptVisitor("", decorator);
            if (description) return decorator.Name;
            return decorator.Name.Replace(string.Format(" ({0})", customNode.CustomName), "");
        }

        /// <summary>
        /// Builds "address key", and adds " (name)" only when the node has a custom name.
        /// </summary>
        public override void Visit(string context, Bshes8TrailTreeNode node)
        {
            if (string.IsNullOrEmpty(node.CustomName)) name = string.Format("{0} {1}", node.CustomAddres, node.CustomKey);
            else name = string.Format("{0} {1} ({2})", node.CustomAddres, node.CustomKey, node.CustomName);
        }
    }
}

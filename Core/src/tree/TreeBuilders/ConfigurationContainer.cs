/*
 * Pairs a tree node with its configuration element; TreeBuilder.ReloadInfo takes a sequence of
 * these. Both properties are plain settable fields with no checks.
 */
namespace Core.tree.TreeBuilders
{
    public class ConfigurationContainer
    {
        private CustomTreeNode node;

        public CustomTreeNode Node
        {
            get { return node; }
            set { node = value; }
        }

        private IConfigurationElement element;

        public IConfigurationElement Element
        {
            get { return element; }
            set { element = value; }
        }
    }
}

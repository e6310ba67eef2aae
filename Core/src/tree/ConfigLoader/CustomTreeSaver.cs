/*
 * Abstract tree saver: SaveTree turns a subtree from a start node into a string for a FileVersion,
 * and the two LoadTree overloads return nodes loaded under a current node, either from a string or
 * from IConfigurationElement records, according to a LoadingTypes mode.
 */
using System.Collections.Generic;

using Core.Managment;
using Core.tree.TreeBuilders;

namespace Core.tree.ConfigLoader
{
    public abstract class CustomTreeSaver 
    {
        public abstract string SaveTree(CustomTreeNode startNode, FileVersion version, BaseManagmentInfo mInfo);
        public abstract IEnumerable<CustomTreeNode> LoadTree(CustomTreeNode curentNode, string treeResource, LoadingTypes LoadType, BaseManagmentInfo mInfo);
        public abstract IEnumerable<CustomTreeNode> LoadTree(CustomTreeNode curentNode, IEnumerable<IConfigurationElement> elements, LoadingTypes LoadType, BaseManagmentInfo mInfo);        
    }    
}

/*
 * Abstract contract for configuration tree builders: subclasses create nodes from XML, add and
 * rename nodes, load trees from a string or from IConfigurationElement sequences, save a tree back
 * to a string for a given FileVersion, refresh node info from node and element pairs, and report
 * their builder type and management partition and output group types.
 */
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System;

using Core.Managment;
using Core.tree.ConfigLoader;


namespace Core.tree.TreeBuilders
{
    /// <summary>
    /// Базовый класс для построения деревьев конфигураций.
    /// Строит деревья конфигураций устройств и систем в целом.
    /// Осуществляет проверку документа конфигурации на корректность.
    /// </summary>
    public abstract class TreeBuilder
    {
        protected CustomTreeSaver _saver;
        /// <summary>
        /// Reads through GetTreeSaver on every access and never touches _saver, so any caching in
        /// that field is up to the subclass.
        /// </summary>
        protected CustomTreeSaver saver { get { return GetTreeSaver(); } }

        public abstract CustomTreeSaver GetTreeSaver();
        /// <summary>
        /// Receives the info type to create, plus the parent and system nodes the new node belongs
        /// to.
        /// </summary>
        public abstract CustomTreeNode CreateNode(XmlNode node, Type infoType, CustomTreeNode parent, CustomTreeNode system);
        public abstract CustomTreeNode AddNode(string name);
        public abstract TreeNodeCollection AddNodes(string name, int count);
        public abstract CustomTreeNode AddNode(CustomTreeNode node, string name, string key);
        public abstract CustomTreeNode AddNode(CustomTreeNode node, string name, BaseCustomInfo info);
        public abstract TreeNodeCollection AddNodes(CustomTreeNode node, string name, string key, int count);
        public abstract void RenameNode(CustomTreeNode node, string name);
        public abstract CustomTreeNode LoadStructure(string data, LoadingTypes loadType, BaseManagmentInfo mInfo);
        public abstract CustomTreeNode LoadStructure(IEnumerable<IConfigurationElement> elements, LoadingTypes loadType, BaseManagmentInfo mInfo);
        public abstract void ReloadInfo(System.Collections.Generic.IEnumerable<ConfigurationContainer> elements);
        public abstract string SaveStructure(CustomTreeNode node, FileVersion version, BaseManagmentInfo mInfo);
        public abstract BuilderTypeEnum GetBuilderType();
        public abstract List<Type> GetManagmentPartitionTypes();

        public abstract List<Type> GetManagmentOutputGoupTypes();
    }
}

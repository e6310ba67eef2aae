/*
 * Builder type codes and the shape of one stored configuration record. A record has an int ID with
 * a nullable ParentID, a Guid held as a string, state, description, two short fields, info type
 * and subtype, and XML data as bytes and as a string. GUARD shares MshsSystemTreeBuilder's value
 * 3, so the two names compare equal, and ToString on that value may yield either name.
 */
namespace Core.tree.TreeBuilders
{
    public enum BuilderTypeEnum
    {
        NullBuilder,  
        SystemTreeBuilder,
        BshsSystemTreeBuilder,
        MshsSystemTreeBuilder,
        firesys,
        Adapter,
        Repplicator,
        Initializing,
        SystemArchive,
        ArchiveSimple,
        ArchiveBshs,
        ArchiveMshs,
        SkuAsu,
        Extended,
        Logical,
        Fake,
        Segment,
        DEVICE_LIST,
        CLIENT,
        CONFIGURATOR,
        WORKPLACE,
        TkhtModel,
        FairModel,
        DefaultTreeModel,
        AnotherSystemsTreeModel,
        ListBuilder,
        ListBuilderByType,
        Locator,
        Network,
        PartitionView,
        PartitionSubgroupsView,
        NodeView,
        RelayView,
        TCPCaptureTree,
        Shs870,
        Shn895,
        Shs650S,
        // the МШС system under the name GarmeNex registers its event parsers for
        GUARD = MshsSystemTreeBuilder
    }

    /// <summary>
    /// Интерфейс описывающий элемент в таблице development
    /// </summary>
    public interface IConfigurationElement
    {
        int ID { get; set; }
        int? ParentID { get; set; }
        string ItemGuid { get; set; }

        int State { get; set; }
        
        string Description { get; set; }
        
        short Fantom { get; set; }
        short Archive { get; set; }

        int InfoType { get; set; }
        int InfoSubType { get; set; }

        byte[] XmlData { get; set; }
        string XmlDataString { get; set; }
        /// <summary>
        /// Read-only, so implementers derive it instead of storing an assigned value.
        /// </summary>
        string XmlDataStringEncoded { get; }
    }
}

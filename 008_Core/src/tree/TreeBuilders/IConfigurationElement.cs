namespace Core.tree.TreeBuilders
{
    public enum BuilderTypeEnum
    {
        NullBuilder,  
        SystemTreeBuilder,
        BshsSystemTreeBuilder,
        MshsSystemTreeBuilder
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
        string XmlDataStringEncoded { get; }
    }
}

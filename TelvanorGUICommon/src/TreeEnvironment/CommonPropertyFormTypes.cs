/*
 * Tree property form kinds; UnknownTreeForm comes first, so it is the default value 0.
 */
namespace Telvanor.GUI.Common.TreeEnvironment
{
    public enum CommonPropertyFormTypes
    {
        UnknownTreeForm,        
        SlaveTreeForm,
        LonSystemTreeForm,
        PartitionsTreeForm,
        PartitionsGroupTreeForm,
        RelayOutputsTreeForm,
        UsersTreeForm,
        AllTypes,
    }
}

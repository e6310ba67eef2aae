/*
 * Integer view mode codes held as int constants, so they compare directly with plain int values;
 * codes 0 through 11 are consecutive and Down stands apart at 100.
 */
namespace Core.Commands
{
    public static class ViewMode
    {
        public const int Null = 0;
        public const int SystemProperties = 1;
        public const int Partitions = 2;
        public const int PartitionGroup = 3;
        public const int Relay = 4;
        public const int HWUsers = 5;
        public const int Managment = 6;
        public const int AllNodes = 7;
        public const int TreeInfo = 8;
        public const int SchemaObjectsEditor = 9;
        public const int SchemaEditor = 10;
        public const int SchemaViewer = 11;
        public const int Down = 100;
    }
}

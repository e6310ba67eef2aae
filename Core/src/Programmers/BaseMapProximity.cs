/*
 * Abstract DataMapRow base that holds a key byte array, a count byte and a table id. Subclasses
 * assign all three, and this class exposes them read-only.
 */
namespace Core.Programmers
{
    public abstract class BaseMapProximity : DataMapRow
    {
        protected byte[] key;
        protected byte count;
        protected int tableId;

        protected BaseMapProximity(DataMap parent)
            : base(parent)
        {
        }

        public byte[] Key
        {
            get { return key; }
        }
        public byte Count
        {
            get { return count; }
        }
        public int TableId
        {
            get { return tableId; }
        }
    }
}

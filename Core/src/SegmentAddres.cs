/*
 * Fills an address at segment level: the domain parts come from the parent address, the segment
 * number comes from the argument and the node part is set to zero.
 */
namespace Core
{
    public class SegmentAddres : IAddres
    {
        #region Public Methods and Operators

        public override void SetValue(int addres, IAddres parentAddres)
        {
            domenID[0] = parentAddres.ShortDomenAddres;
            shortDomenAddres = parentAddres.ShortDomenAddres;
            // The cast keeps only the low 8 bits, so 300 becomes 44.
            segmentAddres = (byte)addres;
            nodeAddres = 0;
        }

        public override string Type()
        {
            return "Segment";
        }

        #endregion
    }
}

/*
 * Module address that takes its domain and segment parts from the parent address. It keeps the
 * given number, cast to a byte, as its own node part.
 */
namespace Core
{
    /// <summary>
    /// Класс определяет величину адреса (номера) модуля.
    /// </summary>
    public class NodeAddres : IAddres
    {
        public override void SetValue(int addres, IAddres parentAddres)
        {
            domenID[0] = parentAddres.ShortDomenAddres;
            this.shortDomenAddres = parentAddres.ShortDomenAddres;
            this.segmentAddres = parentAddres.SegmentAddres;
            this.nodeAddres = (byte)addres;
        }

        public override string Type()
        {
            return "Module";
        }
    }
}

/*
 * Stores only the low byte of addres in domenID[0] and shortDomenAddres, zeroing segment and node;
 * parentAddres is unused.
 */
using System;

namespace Core
{
    public class DomenAddres : IAddres
    {
        public override void SetValue(int addres, IAddres parentAddres)
        {
            domenID[0] = (byte)addres;
            shortDomenAddres = (byte)addres;
            segmentAddres = 0;
            nodeAddres = 0;
        }

        public override string Type()
        {
            return "Domen";
        }
    }
}

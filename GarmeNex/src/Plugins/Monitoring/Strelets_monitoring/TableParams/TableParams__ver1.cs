/*
 * Keeps ControlFreq and three control flags as one row of a DataMapTable and holds the row's items
 * in step with the fields. Each setter writes its item, GetMap hands out the row's bytes, and
 * SetMap loads bytes and reads the items back.
 */
using System;
using Core.Programmers;

namespace GarmeNex.Plugins.Monitoring.Strelets_monitoring.TableParams
{
    public class TableParams__ver1 : DataMapTable
    {
        private byte controlFreq;
        private bool controlDV;
        private bool control_OP;
        private bool control_RP;
        private const int rowLenght = 1;
        private const int rowsCount = 1;
        private readonly DataMapRow row;

        public byte ControlFreq
        {
            get
            {
                return controlFreq;
            }
            // Values above 15 are ignored. Values 4 to 15 are stored as 15, and 0 to 3 are stored
            // as they are, so 2 stays 2 and 9 becomes 15.
            set
            {
                var val = value;
                if (val < 0 || val > 15)
                {
                    return;
                }
                if (val > 3)
                {
                    val = 15;
                }
                controlFreq = val;
                row.GetItem(0).SetValue((int)controlFreq);
            }
        }

        public bool ControlDV
        {
            get
            {
                return controlDV;
            }
            set
            {
                controlDV = value;
                row.GetItem(1).SetValue(controlDV);
            }
        }
        public bool Control_OP
        {
            get
            {
                return control_OP;
            }
            set
            {
                control_OP = value;
                row.GetItem(2).SetValue(control_OP);
            }
        }
        public bool Control_RP
        {
            get
            {
                return control_RP;
            }
            set
            {
                control_RP = value;
                row.GetItem(3).SetValue(control_RP);
            }
        }

        /// <summary>
        /// Column indexes 0 to 3 are the GetItem indexes the setters use, so the two must stay in
        /// step. The row is created and set before the defaults are assigned because every setter
        /// writes through row.
        /// </summary>
        public TableParams__ver1() : base(DataMapType.IntROM, rowLenght, 0, rowsCount)
        {
            SetColumn(0, 0, 4, 0, 0);
            SetColumn(1, 0, 1, 0, 4);
            SetColumn(2, 0, 1, 0, 5);
            SetColumn(3, 0, 1, 0, 6);
            
            row = new DataMapRow(this);
            SetRow(0, row);
            ControlFreq = 2;
            ControlDV = false;
            Control_OP = false;
            Control_RP = true;
        }

        public override Byte[] GetMap()
        {
            return row.Data;
        }

        /// <summary>
        /// Control_OP and Control_RP go through their setters, which write the same values back to
        /// the row; the first two items are assigned straight to the fields.
        /// </summary>
        public override void SetMap(byte[] arr)
        {
            row.SetMap(arr);
            controlFreq = (byte)row.GetItem(0);
            controlDV = (bool)row.GetItem(1);
            Control_OP = (bool)row.GetItem(2);
            Control_RP = (bool)row.GetItem(3);
        }
    }
}

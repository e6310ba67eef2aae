/*
 * Keeps a single 1200-byte parameter row and exposes its settings as properties and paired Set/Get
 * methods. The constructor declares where every column sits in the row, creates the DataMapRow and
 * writes default values. After that, each setter writes straight into its column, and many
 * properties also keep a cached copy in a field. GetMap hands out the row bytes, and SetMap loads
 * bytes back and re-reads the cached fields that the properties return. Relay accessors take 1 or
 * 2 to pick one of two columns; other numbers are ignored or read as zero.
 */
using System;
using System.Collections.Generic;
using Core.Programmers;

namespace GarmeNex.TableParams
{
    public class TableParams__ver1 : DataMapTable
    {
        /// <summary>
        /// Matches the end of the last column: column 110 starts at byte 1198 and is 2 bytes wide.
        /// </summary>
        private const int rowLenght = 1200;
        private const int rowsCount = 1;
        /// <summary>
        /// The only row; every accessor reads and writes its items by column number.
        /// </summary>
        private readonly DataMapRow row;   
        private byte controlFreq;
        //Local
        private byte localPartition;
        private bool isSetLocalPatrition;
        //Lock_1
        private byte lincCardAndRelay1;
        private bool isSetLincCard1;
        private byte redMode1;
        //Lock_2
        private byte lincCardAndRelay2;
        private bool isSetLincCard2;
        private byte redMode2;
        //
        private byte eventFilterByPartition;
        private byte[] userGroups;
        private byte[] users;
        protected bool allowGuardWithFaults;
        protected bool enableMshsIndication;

        /// <summary>
        /// Declares the column layout, then writes defaults. All eight partition links become
        /// 0xFFFF and each lobby byte i gets bit i. All five bytes of column 87 and the byte of
        /// column 98 are set to 0xFF, and the event filter is set to defaultFilter.
        /// </summary>
        public TableParams__ver1() : base(DataMapType.IntROM, rowLenght, 0, rowsCount)
        {
            {//Common |0-111|
                // The arguments line up as column, byte width, bit width, byte offset and bit
                // offset. Whole-byte columns have bit width 0, and their offsets advance by the
                // byte width: columns 36–51 sit at 32, 36, …, 92 and columns 52–59 at 96, 101, …,
                // 131. Packed columns have byte width 0 and share a byte, as columns 15 and 16
                // share byte 8 at bits 0 and 4.
                SetColumn(0, 0, 4, 0, 0);
                SetColumn(3, 0, 1, 0, 7);//AllowGuardWithFaults
                SetColumn(4, 0, 3, 1, 0);
                SetColumn(5, 0, 1, 1, 3);
                SetColumn(6, 0, 1, 1, 4);
                SetColumn(7, 0, 1, 1, 6);
                SetColumn(8, 0, 1, 1, 7);
                SetColumn(9, 1, 0, 2, 0);
                SetColumn(10, 1, 0, 3, 0);
                SetColumn(11, 1, 0, 4, 0);
                SetColumn(12, 1, 0, 5, 0);
                SetColumn(13, 1, 0, 6, 0);
                SetColumn(14, 1, 0, 7, 0);
                SetColumn(15, 0, 4, 8, 0);
                SetColumn(16, 0, 4, 8, 4);
                SetColumn(17, 0, 4, 9, 0);
                SetColumn(18, 0, 4, 9, 4);
                SetColumn(19, 0, 4, 10, 0);
                SetColumn(20, 0, 4, 10, 4);
                SetColumn(21, 0, 4, 11, 0);
                SetColumn(22, 0, 4, 11, 4);
                SetColumn(25, 0, 4, 14, 0);
                SetColumn(26, 0, 4, 14, 4);
                SetColumn(27, 1, 0, 15, 0);
                // Columns 28–35 are 2 bytes each at offsets 16–30; SetPartitionLinc and
                // GetPartitionLinc address them as 28 + local number.
                SetColumn(28, 2, 0, 16, 0);
                SetColumn(29, 2, 0, 18, 0);
                SetColumn(30, 2, 0, 20, 0);
                SetColumn(31, 2, 0, 22, 0);
                SetColumn(32, 2, 0, 24, 0);
                SetColumn(33, 2, 0, 26, 0);
                SetColumn(34, 2, 0, 28, 0);
                SetColumn(35, 2, 0, 30, 0);
                SetColumn(36, 4, 0, 32, 0);
                SetColumn(37, 4, 0, 36, 0);
                SetColumn(38, 4, 0, 40, 0);
                SetColumn(39, 4, 0, 44, 0);
                SetColumn(40, 4, 0, 48, 0);
                SetColumn(41, 4, 0, 52, 0);
                SetColumn(42, 4, 0, 56, 0);
                SetColumn(43, 4, 0, 60, 0);
                SetColumn(44, 4, 0, 64, 0);
                SetColumn(45, 4, 0, 68, 0);
                SetColumn(46, 4, 0, 72, 0);
                SetColumn(47, 4, 0, 76, 0);
                SetColumn(48, 4, 0, 80, 0);
                SetColumn(49, 4, 0, 84, 0);
                SetColumn(50, 4, 0, 88, 0);
                SetColumn(51, 4, 0, 92, 0);
                // Columns 52–59 are five bytes wide, which is why SetTrailState accepts only
                // five-byte arrays.
                SetColumn(52, 5, 0, 96, 0);
                SetColumn(53, 5, 0, 101, 0);
                SetColumn(54, 5, 0, 106, 0);
                SetColumn(55, 5, 0, 111, 0);
                SetColumn(56, 5, 0, 116, 0);
                SetColumn(57, 5, 0, 121, 0);
                SetColumn(58, 5, 0, 126, 0);
                SetColumn(59, 5, 0, 131, 0);
                // Columns 60–75 pack two four-bit values into each of bytes 136–143: trail
                // partitions (60 + index) first, then trail types (68 + index).
                SetColumn(60, 0, 4, 136, 0);
                SetColumn(61, 0, 4, 136, 4);
                SetColumn(62, 0, 4, 137, 0);
                SetColumn(63, 0, 4, 137, 4);
                SetColumn(64, 0, 4, 138, 0);
                SetColumn(65, 0, 4, 138, 4);
                SetColumn(66, 0, 4, 139, 0);
                SetColumn(67, 0, 4, 139, 4);
                SetColumn(68, 0, 4, 140, 0);
                SetColumn(69, 0, 4, 140, 4);
                SetColumn(70, 0, 4, 141, 0);
                SetColumn(71, 0, 4, 141, 4);
                SetColumn(72, 0, 4, 142, 0);
                SetColumn(73, 0, 4, 142, 4);
                SetColumn(74, 0, 4, 143, 0);
                SetColumn(75, 0, 4, 143, 4);
                // Columns 76–83 are one byte each and are used by SetLobbi.
                SetColumn(76, 1, 0, 144, 0);
                SetColumn(77, 1, 0, 145, 0);
                SetColumn(78, 1, 0, 146, 0);
                SetColumn(79, 1, 0, 147, 0);
                SetColumn(80, 1, 0, 148, 0);
                SetColumn(81, 1, 0, 149, 0);
                SetColumn(82, 1, 0, 150, 0);
                SetColumn(83, 1, 0, 151, 0);
                SetColumn(86, 1, 0, 152, 0);
                SetColumn(87, 5, 0, 153, 0);
                SetColumn(88, 2, 0, 158, 0);
                SetColumn(89, 1, 0, 160, 0);
                // Columns 90–92 share byte 161: lock 1's relay is in bit 0, its card flag in bit
                // 1, and a two-bit red mode starts at bit 2.
                SetColumn(90, 0, 1, 161, 0);
                SetColumn(91, 0, 1, 161, 1);
                SetColumn(92, 0, 2, 161, 2);
                SetColumn(96, 1, 0, 162, 0);
                SetColumn(98, 1, 0, 164, 0);
                SetColumn(101, 1, 0, 165, 0);
                SetColumn(102, 1, 0, 166, 0);
                // Column 99 takes 64 bytes at offset 192 and column 100 takes 256 bytes at offset
                // 256, ending at 512. Gaps such as bytes 167–191 and 512–1183 get no column.
                SetColumn(99, 64, 0, 192, 0);
                SetColumn(100, 256, 0, 256, 0);
                // Columns 103–110 are 2 bytes each; the last one, at 1198, ends exactly at
                // rowLenght.
                SetColumn(103, 2, 0, 1184, 0);
                SetColumn(104, 2, 0, 1186, 0);
                SetColumn(105, 2, 0, 1188, 0);
                SetColumn(106, 2, 0, 1190, 0);
                SetColumn(107, 2, 0, 1192, 0);
                SetColumn(108, 2, 0, 1194, 0);
                SetColumn(109, 2, 0, 1196, 0);
                SetColumn(110, 2, 0, 1198, 0);
                // Declared last, but it sits in byte 1 at bit 5, between columns 6 and 7, which
                // share that byte.
                SetColumn(111, 0, 1, 1, 5);
            }
            // The defaults below write through row, so the row has to exist and be set first.
            row = new DataMapRow(this);
            SetRow(0, row);
			
			for (int i = 0; i < 8; i++)
			{
				// 0xFFFF fills both bytes of each partition link column.
				SetPartitionLinc(i, 0xFFFF);
			}

            for (int i = 0; i < 8; i++)
            {
                // SetLobbi ORs bit mask1[i] into column 76 + i and keeps any bits already there.
                SetLobbi(i,i);
            }

            byte[] nonTimingZone = new byte[5];
            for (int i = 0; i < nonTimingZone.Length; i++)
            {
                nonTimingZone[i] = 0xFF;
            }
            row.GetItem(87).SetValue(nonTimingZone);
            row.GetItem(98).SetValue(0xFF);
            // Setting the property packs defaultFilter into column 88 and caches it.
            EventFilter = defaultFilter;
        }

        /// Управление частотой опроса
        public byte ControlFreq
        {
            get
            {
                return controlFreq;
            }
            set
            {
                // Values 0–3 are stored as given, 4–15 are stored as 15, and values above 15 are
                // ignored. Example: 5 becomes 15, while 16 leaves the old value. A byte is never
                // below 0, so the first test only rejects values above 15.
                byte param = value;
                if (param < 0 || param > 15)
                {
                    return;
                }
                if (param > 3)
                {
                    param = 15;
                }
                controlFreq = param;
                row.GetItem(0).SetValue( controlFreq);
            }
        }

        /// Разрешить ставить на охрану неуправляемую зону при наличии неисправности на ней.
        public bool AllowGuardWithFaults
        {
            get
            {
                return allowGuardWithFaults;
            }
            set
            {
                allowGuardWithFaults = value;
                row.GetItem(3).SetValue( allowGuardWithFaults);
            }
        }

        /// Режим индикации работы основных потребителей
        public bool EnableMshsIndication
        {
            get
            {
                return enableMshsIndication;
            }
            set
            {
                enableMshsIndication = value;
                row.GetItem(111).SetValue(enableMshsIndication);
            }
        }

        /// <summary>
        /// Returns the row's Data as the table's byte image.
        /// </summary>
        public override byte[] GetMap()
        {
            return row.Data;
        }

        /// <summary>
        /// Loads the bytes into the row, then re-reads the cached fields behind ControlFreq,
        /// AllowGuardWithFaults, EnableMshsIndication, LocalPartition, IsSetLocalPatrition,
        /// EventFilter, lock 1, UserGroups and Users. Accessors that read the row directly need no
        /// refresh.
        /// </summary>
        public override void SetMap(byte[] arr)
        {
            row.SetMap(arr);
            controlFreq = (byte)row.GetItem(0);
            allowGuardWithFaults = (bool)row.GetItem(3);
            enableMshsIndication = (bool)row.GetItem(111);
            localPartition = (byte)row.GetItem(4);
            isSetLocalPatrition = (bool)row.GetItem(5);
            // Column 88 holds two bytes; only the first 12 bits become flags, matching the 12
            // entries of defaultFilter.
            eventFilter = ByteToBoolArray((byte[])row.GetItem(88), 12);
            lincCardAndRelay1 = (byte)row.GetItem(90);
            isSetLincCard1 = (bool)row.GetItem(91);
            redMode1 = (byte)row.GetItem(92);
            userGroups = (byte[])row.GetItem(99);
            users = (byte[])row.GetItem(100);
        }


        /// Локальный раздел
        public byte LocalPartition
        {
            get
            {
                return localPartition;
            }
            set
            {
                byte param = value;
                // A byte can't be negative, so only values above 7 are rejected, leaving the
                // previous partition in place.
                if (param < 0 || param > 7)
                {
                    return;
                }
                localPartition = param;
                row.GetItem( 4).SetValue( localPartition);
            }
        }
        /// <summary>
        /// Caches and writes the inverse of what is set, and the getter inverts it back, so the row
        /// bit is 0 when the property is true. Example: setting true caches false, writes false to
        /// column 5, and the getter returns true.
        /// </summary>
        public bool IsSetLocalPatrition
        {
            get { return !isSetLocalPatrition; }
            set
            {
                isSetLocalPatrition = value;
                isSetLocalPatrition = !isSetLocalPatrition;
                row.GetItem( 5).SetValue( isSetLocalPatrition);
            }
        }
        /// <summary>
        /// Reads and writes column 6 directly, with no cached field.
        /// </summary>
        public void SetIndicationModeTM(bool mode)
        {
            row.GetItem(6).SetValue(mode);
        }

        public bool GetIndicationModeTM()
        {
            return (bool)row.GetItem(6);
        }
        


        ///Отправляем LMP-12 в 1-й радиоканал
        public void SetLmpSnd(int number, bool mode)
        {
            // Number 1 selects column 7 and number 2 selects column 8; other numbers change
            // nothing.
            switch (number)
            {
                case 1:
                    {
                        row.GetItem(7).SetValue(mode);//7
                        break;
                    }
                case 2:
                    {
                        row.GetItem(8).SetValue(mode);//8
                        break;
                    }
            }
        }

        ///Получить состояние отправки LMP-12 в 1-й радиоканал
        public bool GetLmpSnd(int number)
        {
            switch (number)
            {
                case 1:
                    {
                        return (bool)row.GetItem(7);
                    }
                case 2:
                    {
                        return (bool)row.GetItem(8);
                    }
            }
            return false;
        }

        ///Фильтр сигнала реле внешней совместимости
        public void SetRelayFilter(int number, byte filter)
        {

            switch (number)
            {
                case 1:
                    row.GetItem(101).SetValue(filter);
                    break;
                case 2:
                    row.GetItem(102).SetValue(filter);
                    break;
            }
        }
        ///Получить фильтр сигнала реле внешней совместимости
        public byte GetRelayFilter(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(101);
                case 2:
                    return (byte)row.GetItem(102);
            }
            return 0;
        }

        //Определить локальный тип тревоги
        public void SetRelayLocalType(int number, byte type)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(9).SetValue(type); //9
                    break;
                case 2:
                    row.GetItem(10).SetValue(type);
                    break;
            }
        }
        ///Получить локальный тип тревоги
        public byte GetRelayLocalType(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(9);
                case 2:
                    return (byte)row.GetItem(10);
            }
            return 0;
        }

        /// Устанавливает разделы срабатывaния реле
        public void  SetAllowPartitions(int number, byte partitionsMask)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(11).SetValue(partitionsMask);
                    break;
                case 2:
                    row.GetItem(12).SetValue(partitionsMask);
                    break;
            }
        }

        public byte GetAllowPartitions(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(11);//11
                case 2:
                    return (byte)row.GetItem(12);//12
            }
            return 0x00;
        }
        
        /// Устанавливает разделы несрабатывaния реле
        public void SetDenyPartitions(int number, byte partitionsMask)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(13).SetValue(partitionsMask);
                    break;
                case 2:
                    row.GetItem(14).SetValue(partitionsMask);
                    break;
            }
        }
        /// Узнать запрещенные разделы срабатывания реле
        public byte GetDenyPartitions(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(13);
                case 2:
                    return (byte)row.GetItem(14);
            }
            return 0x00;
        }

        /// <summary>
        /// Relay 1 uses columns 15, 16, 19, 20 and 25, and relay 2 uses 17, 18, 21, 22 and 26. The
        /// four-bit normal-mode and delay columns share byte 8 for relay 1 and byte 9 for relay 2.
        /// The active-mode and limit columns share bytes 10 and 11 in the same way.
        /// </summary>
        public void SetRelayNormalMode(int number, byte mode)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(15).SetValue(mode);//15
                    break;
                case 2:
                    row.GetItem(17).SetValue(mode);//17
                    break;
            }
        }


        public byte GetRelayNormalMode(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(15);//15
                case 2:
                    return (byte)row.GetItem(17);//17
            }
            return 0;
        }


        public void SetRelayDelayDuration(int number, byte  delay)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(16).SetValue(delay);//16
                    break;
                case 2:
                    row.GetItem(18).SetValue(delay);//18
                    break;
            }
        }


        public byte GetRelayDelayDuration(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(16);//16
                case 2:
                    return (byte)row.GetItem(18);//18
            }
            return 0;
        }

        public void SetRelayActiveMode(int number, byte mode)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(19).SetValue(mode);//19
                    break;
                case 2:
                    row.GetItem(21).SetValue(mode);//21
                    break;
            }
        }


        public byte GetRelayActiveMode(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(19);//19
                case 2:
                    return (byte)row.GetItem(21);//21
            }
            return 0;
        }


        public void SetRelayLimitDuration(int number, byte limit)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(20).SetValue(limit);//20
                    break;
                case 2:
                    row.GetItem(22).SetValue(limit);//22
                    break;
            }
        }



        public byte GetRelayLimitDuration(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(20);//20
                case 2:
                    return (byte)row.GetItem(22);//22
            }
            return 0;
        }


        public void SetRelayGroup(int number, byte id)
        {
            switch (number)
            {
                case 1:
                    row.GetItem(25).SetValue(id);//25
                    break;
                case 2:
                    row.GetItem(26).SetValue(id);//26
                    break;
            }
        }



        public byte GetRelayGroup(int number)
        {
            switch (number)
            {
                case 1:
                    return (byte)row.GetItem(25);//25
                case 2:
                    return (byte)row.GetItem(26);//26
            }
            return 0;
        }



        /// <summary>
        /// Number 0–7 picks a bit of column 27: true ORs in DataMap.mask1[number] and false ANDs
        /// with DataMap.mask0[number]. Numbers above 7 change nothing. Columns 86 and 98 use the
        /// same read-modify-write pattern.
        /// </summary>
        public void SetTrailAutoReset(int number, bool mode)
        {
            if (number > 7)
            {
                return;
            }

            byte autoResets = (byte)row.GetItem(27);
            if (mode)
            {
                autoResets |= DataMap.mask1[number];
            }
            else
            {
                autoResets &= DataMap.mask0[number];
            }
            row.GetItem( 27).SetValue( autoResets);
        }


        public bool GetTrailAutoReset(int number)
        {
            byte autoResets = (byte)row.GetItem(27);//27
            // Any bit of mask1[number] that is set in column 27 counts as true.
            if ((autoResets & DataMap.mask1[number]) > 0)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// Local numbers 0–7 map to columns 28–35, each 2 bytes wide.
        /// </summary>
        public void SetPartitionLinc(int localNumber, int globalNumber)
        {
            row.GetItem(28 + localNumber).SetValue(globalNumber); 
        }


        public Int32 GetPartitionLinc(int localNumber)
        {
            return (Int32)row.GetItem(28 + localNumber);
        }


        public void SetPartitionParams(int index, byte[] value)
        {
            // Arrays of any other length are ignored, because columns 36–43 are four bytes wide.
            if (value.Length != 4)
                return;
            row.GetItem(36 + index).SetValue(value);//36
        }


        public byte[] GetPartitionParams(int index)
        {
            return (byte[])row.GetItem(36 + index);//36
        }


        public void SetTrailLevels(int index, byte[] value)
        {
            if (value.Length != 4)
                return;
            row.GetItem(44 + index).SetValue(value); //44
        }

        public void SetTrailState(int index, byte[] value)
        {
            if (value.Length != 5)
                return;
            row.GetItem(52 + index).SetValue(value);//52
        }


        public byte[] GetTrailState(int index)
        {
            return (byte[])row.GetItem(52 + index);//52
        }


        public void SetTrailPartition(int index, byte value)
        {
            row.GetItem(60 + index).SetValue(value);//60
        }


        public byte GetTrailPartition(int index)
        {
            return (byte)row.GetItem(60 + index);//60
        }


        public void SetTrailType(int index, byte value)
        {
            row.GetItem(68 + index).SetValue(value); //68
        }


        public byte GetTrailType(int index)
        {
            return (byte)row.GetItem(68 + index);//68
        }


        public void SetTrailAddress(int index, Int32 value)
        {
            // Indexes 0–7 map to columns 103–110 at the end of the row.
            row.GetItem(103 + index).SetValue(value);//103
        }

        public void SetLobbi(int index, int partition)
        {
            // Only adds bit mask1[partition % 8] to the lobby byte. Example: SetLobbi(2, 10) ORs
            // mask1[2] into column 78.
            byte valueTrails = (byte)row.GetItem(76 + index);
            valueTrails |= DataMap.mask1[partition % 8];
            row.GetItem(76 + index).SetValue(valueTrails);
        }

        public void SetTrailControlMode(int number, bool mode)
        {
            if (number > 7)
            {
                return;
            }

            byte valueTrails = (byte)row.GetItem(86);//86
            if (mode)
            {
                valueTrails |= DataMap.mask1[number];
            }
            else
            {
                valueTrails &= DataMap.mask0[number];
            }
            row.GetItem(86).SetValue(valueTrails);
        }


        public bool GetTrailControlMode(int number)
        {
            // Numbers outside 0–7 give false; inside the range, every bit of mask1[number] must be
            // set in column 86.
            if (!DataMap.IsBetween(0, 7, number)) return false;
            byte valueTrails = (byte)row.GetItem(86);//86
            return (valueTrails & DataMap.mask1[number]) == DataMap.mask1[number];
        }

        ///Фильтр событий
        private readonly static ICollection<bool> defaultFilter = new List<bool> { false/*0,взлом*/, false, true/*2, пропадание питания*/, false, true/*4, замечание*/, true, false, false, false, false, false, true};
        /// <summary>
        /// Cached flags last set or loaded; the row keeps only their packed two bytes in column 88.
        /// </summary>
        private ICollection<bool> eventFilter;

        public ICollection<bool> EventFilter
        {
            get
            {
                return eventFilter;
            }
            set
            {
                // Packs the flags into two bytes before writing column 88; the collection
                // reference itself is what gets cached. Example: defaultFilter is true at
                // positions 2, 4, 5 and 11, so byte 0 gets mask1[2], mask1[4] and mask1[5], and
                // byte 1 gets mask1[3].
                var arr = BoolArrayToByte(value);
                row.GetItem(88).SetValue( arr);
                eventFilter = value;
            }
        }

        /// Разбивать события по разделам
        public byte EventFilterByPartition
        {
            get
            {
                // The getter reads column 89 directly, so the eventFilterByPartition field is
                // written but never read.
                return (byte)row.GetItem( 89);
            }
            set
            {
                eventFilterByPartition = value;
                row.GetItem(89).SetValue( eventFilterByPartition);
            }
        }

        #region Замок_1

        //Lock_1
        /// Реле которое открывает замок
        public byte LincCardAndRelay1
        {
            get
            {
                return lincCardAndRelay1;
            }
            set
            {
                lincCardAndRelay1 = value;
                row.GetItem(90).SetValue( lincCardAndRelay1);
            }
        }
        public bool IsSetLincCard1
        {
            // Uses the same inverted storage as IsSetLocalPatrition: bit 1 of byte 161 holds the
            // opposite of the property.
            get { return !isSetLincCard1; }
            set
            {
                isSetLincCard1 = value;
                isSetLincCard1 = !isSetLincCard1;
                row.GetItem(91).SetValue( isSetLincCard1);
            }
        }
        public byte RedMode1
        {
            get
            {
                return redMode1;
            }
            set
            {
                redMode1 = value;
                row.GetItem(92).SetValue( redMode1);
            }
        }


        #endregion

        public void SetIndication(byte data_param)
        {
            row.GetItem(96).SetValue(data_param);//96
        }

        public byte GetIndication()
        {
            return (byte)row.GetItem(96);//96
        }

        public void SetTrailInputDoor(int number, bool mode)
        {
            if (number > 7)
            {
                return;
            }

            byte relayInputDoors = (byte)row.GetItem(98);
            if (mode)
            {
                relayInputDoors |= DataMap.mask1[number];
            }
            else
            {
                relayInputDoors &= DataMap.mask0[number];
            }
            row.GetItem(98).SetValue(relayInputDoors);
        }


        public bool GetTrailInputDoor(int number)
        {
            byte relayInputDoors = (byte)row.GetItem(98);
            if ((relayInputDoors & DataMap.mask1[number]) > 0)
            {
                return true;
            }
            return false;
        }




        /// <summary>
        /// Column 99 is 64 bytes wide; the array is cached and written to the row as given.
        /// </summary>
        public byte[] UserGroups
        {
            get
            {
                return userGroups;
            }
            set
            {
                userGroups = value;
                row.GetItem(99).SetValue(userGroups);
            }
        }


        public byte[] Users
        {
            get
            {
                return users;
            }
            set
            {
                users = value;
                row.GetItem(100).SetValue(users);
            }
        }


        /// Преобразует массив из двух байт в ICollection<bool>, где каждый элемент collection определяет, взведен/сброшен бит в массиве
        /// Используется для представления двух байт как набора чекбоксов
        /// <param name="bitNeeded">Количество значимых бит в последовательности слева</param>
        private ICollection<bool> ByteToBoolArray(byte[] array, byte bitNeeded)
        {
            // Any length other than two returns the shared defaultFilter instance instead of
            // decoding.
            if (array.Length != 2)
            {
                return defaultFilter;
            }
            var toreturn = new List<bool>();

            // bitNeeded counts down in the inner loop, and both loops stop when it reaches zero.
            // Example with 12: byte 0 yields 8 flags (12 → 4), and byte 1 yields 4 more from bits
            // 0–3 (4 → 0).
            for (byte byteiterator = 0; byteiterator <= 1 && bitNeeded > 0; byteiterator++)
            {
                for (byte biteirterator = 0; biteirterator <= 7 && bitNeeded > 0; bitNeeded--, biteirterator++)
                {
                    toreturn.Add((array[byteiterator] & DataMap.mask1[biteirterator]) == DataMap.mask1[biteirterator]);
                }  
            }
            return toreturn;
        }

        /// Используется для представления коллекции флагов (чекбоксов) как двух байт
        private static byte[] BoolArrayToByte(ICollection<bool> enumer)
        {
            // counter picks the byte and subdevidor the bit within it; after bit 7, the next flag
            // goes to bit 0 of the next byte. Bits past the last flag stay clear. Example: the
            // flag at index 11 lands in byte 1 at mask1[3].
            var toreturn = new byte[2];
            byte counter = 0, subdevidor = 0;
            foreach (var item in enumer)
            {
                if (item)
                {
                    toreturn[counter] |= DataMap.mask1[subdevidor];
                }    
                if (subdevidor == 7)
                {
                    subdevidor = 0;
                    counter++;
                }
                else subdevidor++;

            }
            return toreturn;
        }
    }
}

/*
 * Converts between device date-time byte layouts and DateTime. One is a six-byte controller form
 * with the year offset from 2010 and a zero-based month and day; the other is a four-byte packed
 * event form that holds one year digit. The constructor decodes once into separate fields and a
 * DateTime, and records failure in BadTime instead of throwing. The static CreateDateTimeArray
 * overloads build these layouts, either from the current clock or by repacking a six-byte array.
 */
using System;

namespace Core.Events
{
    public class DateTimeConverter
    {
        private int _year;
        private int _month;
        private int _day;
        private int _hour;
        private int _minute;
        private int _second;
        private bool _error;
        private DateTime _time;

        public DateTimeConverter(byte[] buff, DTConverterType type)
        {
            _error = false;
            // A null buffer, an unlisted converter type or values that form no valid date leave
            // BadTime true, and _time then stays the default DateTime.
            if (buff == null)
            {
                _error = true;
                return;
            }
            switch (type)
            {
                // Дата время с контроллера
                case DTConverterType.FromRROP:
                    _year = buff[0] + 2010;
                    _month = buff[1] + 1;
                    _day = buff[2] + 1;
                    _hour = buff[3];
                    _minute = buff[4];
                    _second = buff[5];
                    break;
                // Дата время из событий
                case DTConverterType.FromEvent:
                    // одна цифра года (последняя цифра года часов прибора): ближайший к текущему не будущий год
                    _year = DateTime.Now.Year / 10 * 10 + (buff[0] >> 4) % 10;
                    // Example: in 2024 a year digit of 7 gives 2027, which is in the future, so
                    // 2017; a digit of 3 gives 2023.
                    if (_year > DateTime.Now.Year) _year -= 10;
                    _month = (buff[0] & 0xF) + 1;
                    // Byte 1 holds the day minus one in its top five bits and the top three hour
                    // bits in its low three; byte 2 adds the low two hour bits above a six-bit
                    // minute. Example: byte1 0x4B and byte2 0x6D give day 10, hour 3<<2|1 = 13 and
                    // minute 45.
                    _day = (buff[1] >> 3) + 1;
                    _hour = (buff[1] & 0x7) << 2;
                    _hour |= (buff[2] >> 6);
                    _minute = (buff[2] & 0x3F);
                    _second = buff[3] & 0x3F;
                    break;
            }
            try
            {
                _time = new DateTime(_year, _month, _day, _hour, _minute, _second);
            }
            catch (Exception)
            {
                // Out-of-range values, such as a month nibble of 12 giving month 13, end up here,
                // and the raw fields keep the decoded values.
                _error = true;
            }
        }

        public bool BadTime
        {
            get
            {
                return _error;
            }
        }

        /// <summary>
        /// Setting this or the other field properties does not recompute DateTime or BadTime.
        /// </summary>
        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
            }
        }

        public int Month
        {
            get
            {
                return _month;
            }
            set
            {
                _month = value;
            }
        }

        public int Day
        {
            get { return _day; }
            set { _day = value; }
        }

        public int Hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        public int Minute
        {
            get { return _minute; }
            set { _minute = value; }
        }

        public int Second
        {
            get { return _second; }
            set { _second = value; }
        }

        public DateTime DateTime
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// Форматирует массив пришедший с событий приборов и хвостовика в дату\время
        /// </summary>
        public static byte[] CreateDateTimeArray(byte[] array)
        {
            // Repacks a six-byte array laid out like the controller form into the four-byte event
            // form, and needs at least six entries. Because years are offset from 2010, array[0] %
            // 10 equals the year's last digit. Example: {14, 2, 9, 13, 45, 30} gives {0x42, 0x4B,
            // 0x6D, 30}.
            var tmpBuff = new byte[4];
            tmpBuff[0] = array[1];
            tmpBuff[0] |= (byte)((array[0] % 10) << 4);
            tmpBuff[1] = (byte)((array[3] & 0x1F) >> 2);
            tmpBuff[1] |= (byte)((array[2] & 0x1F) << 3);
            tmpBuff[2] = (byte)(array[4] & 0x3F);
            tmpBuff[2] |= (byte)((array[3] & 0x3) << 6);
            tmpBuff[3] = array[5];
            return tmpBuff;
        }

        /// <summary>
        /// Создает массив для посылки в приборы(преобразует DateTime.Now в параметры захвата событий приборами, форматированные массивом)
        /// </summary>
        public static byte[] CreateDateTimeArray(DTConverterType type)
        {
            DateTime date = DateTime.Now;
            // Stays null for a type not listed below, and the caller then receives null.
            byte[] dateArray = null;
            switch (type)
            {
                case DTConverterType.FromRROP:
                    dateArray = new byte[6];
                    dateArray[0] = (byte)(date.Year - 2010);
                    dateArray[1] = (byte)(date.Month - 1);
                    dateArray[2] = (byte)(date.Day - 1);
                    dateArray[3] = (byte)(date.Hour);
                    dateArray[4] = (byte)(date.Minute);
                    dateArray[5] = (byte)(date.Second);
                    break;
                case DTConverterType.FromEvent:
                    dateArray = new byte[4];
                    dateArray[0] = (byte)(date.Month - 1);
                    dateArray[0] |= (byte)((date.Year % 10) << 4);
                    dateArray[1] = (byte)((date.Hour & 0x1F) >> 2);
                    dateArray[1] |= (byte)(((date.Day - 1 & 0x1F) << 3));
                    dateArray[2] = (byte)(date.Minute & 0x3F);
                    dateArray[2] |= (byte)((date.Hour & 0x3) << 6);
                    dateArray[3] = (byte)(date.Second);
                    break;
            }
            return dateArray;
        }

        public string BadTimeToString()
        {
            return String.Format("{0:dd.MM.yyyy, hh:mm:ss}", new object[]
                {
                     this._day,
                    this._month,
                    this._year,
                     this._hour,
                    this._minute,
                    this._second
                });
        }
    }
}

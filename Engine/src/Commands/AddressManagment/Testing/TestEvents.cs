using Core;
using Core.Commands;
using Core.Common;
using Core.DeviceTypes;
using Core.Exceptions;
using Core.Managment;
using Core.tree;
using Core.Commands.Params;

namespace Engine.Commands.AddressManagment.Testing
{
    #region Пожар сигнал 1

    /// <summary>
    /// Пожар сигнал 1
    /// </summary>
    public class Event24 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            // The icon key follows the pattern "event" plus the parameter code.
            return "event24";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 24, sent with type 6 or 7 to the segment controller.
            return 24;
        }
        #endregion
    }
    #endregion

    #region Пожар сигнал 2

    /// <summary>
    /// Пожар сигнал 2
    /// </summary>
    public class Event25 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event25";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 25.
            return 25;
        }
        #endregion
    }
    #endregion

    #region Пожар 1

    /// <summary>
    /// Пожар 1
    /// </summary>
    public class Event40 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event40";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 40.
            return 40;
        }
        #endregion
    }
    #endregion

    #region Пожар 2

    /// <summary>
    /// Пожар 2
    /// </summary>
    public class Event42 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event42";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 42.
            return 42;
        }
        #endregion
    }
    #endregion

    #region Модульный извещатель с контролем 1
    /// <summary>
    /// Модульный извещатель с контролем 1
    /// </summary>
    public class Event26 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event26";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 26.
            return 26;
        }
        #endregion
    }
    #endregion

    #region Модульный извещатель с контролем 2
    /// <summary>
    /// Модульный извещатель с контролем 2
    /// </summary>
    public class Event27 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event27";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 27.
            return 27;
        }
        #endregion
    }
    #endregion

    #region Линейный тепловой 1
    /// <summary>
    /// Линейный тепловой 1
    /// </summary>
    public class Event28 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event28";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 28.
            return 28;
        }
        #endregion
    }
    #endregion

    #region Линейный тепловой 2
    /// <summary>
    /// Линейный тепловой 2
    /// </summary>
    public class Event31 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event31";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 31.
            return 31;
        }
        #endregion
    }
    #endregion

    #region Потеря связи 0

    /// <summary>
    /// Выключить все выходы устройства
    /// </summary>
    public class Event44 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event44";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 44.
            return 44;
        }
        #endregion
    }
    #endregion

    #region Потеря связи 1
    /// <summary>
    /// Включить все выходы устройства
    /// </summary>
    public class Event48 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event48";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 48.
            return 48;
        }
        #endregion
    }
    #endregion

    #region Обрыв / короткое замыкание

    /// <summary>
    /// Обрыв
    /// </summary>
    public class Event9 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event9";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 9.
            return 9;
        }
        #endregion
    }
    #endregion

    #region Тревога 1

    /// <summary>
    /// Тревога 1
    /// </summary>
    public class Event49 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event49";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 49.
            return 49;
        }
        #endregion
    }
    #endregion

    #region Тревога 2

    /// <summary>
    /// Тревога 2
    /// </summary>
    public class Event88 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event88";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 88.
            return 88;
        }
        #endregion
    }
    #endregion

    #region Лампа

    /// <summary>
    /// Лампа
    /// </summary>
    public class Event96 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event96";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 96.
            return 96;
        }
        #endregion
    }
    #endregion

    #region Извещатель с текущим питанием (унифицированный)

    /// <summary>
    /// Извещатель с текущим питанием (унифицированный)
    /// </summary>
    public class Event12 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event12";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 12. Event43 has the same title but sends 43.
            return 12;
        }
        #endregion
    }
    #endregion

    #region Комбинированный 104

    /// <summary>
    /// Комбинированный 104
    /// </summary>
    public class Event104 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event104";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 104.
            return 104;
        }
        #endregion
    }
    #endregion

    #region Выход с зависимой логикой

    /// <summary>
    /// Выход с зависимой логикой
    /// </summary>
    public class EventBrake : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            // Unlike the other test events, this icon key does not contain the code number.
            return "eventBrake";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 129. This still fits in a byte, unlike the table ID, which is cut to
            // two bytes.
            return 129;
        }
        #endregion
    }
    #endregion

    #region Извещатель с текущим питанием (унифицированный)

    /// <summary>
    /// Извещатель с текущим питанием (унифицированный)
    /// </summary>
    public class Event43 : BaseTestEventCommand
    {
        #region ICommand Members

        /// <summary>
        /// Получить имя иконки для картинки операции
        /// </summary>
        public override string GetIconKey()
        {
            return "event43";
        }

        /// <summary>
        /// Байт команды управления
        /// </summary>
        protected override byte GetPar()
        {
            // Parameter byte 43. Event12 has the same title but sends 12.
            return 43;
        }
        #endregion
    }
    #endregion
}

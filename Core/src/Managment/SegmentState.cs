using System.Runtime.Serialization;

namespace Core.Managment {
    /// <summary>
    /// Состояние сегмента
    /// </summary>
    [DataContract]
    public class SegmentState
    {
        /// <summary>
        /// Запущен
        /// </summary>
        [DataMember]
        protected bool isStarted;

        /// <summary>
        /// Предупреждение соединения
        /// </summary>
        private bool connectionWarning;

        /// <summary>
        /// Ошибка соединения
        /// </summary>
        [DataMember]
        protected bool connectionError;

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        [DataMember]
        protected string errorMessage;

        /// <summary>
        /// Устройство защиты не найдено
        /// </summary>
        [DataMember]
        protected bool guardantKeyNotFound;

        /// <summary>
        /// Ошибка аппаратного сервера
        /// </summary>
        [DataMember]
        protected bool hardwareServerError;

        /// <summary>
        /// Ошибка серверной системы
        /// </summary>
        [DataMember]
        protected bool systemServerError;

        /// <summary>
        /// Статус CRC
        /// </summary>
        private bool incorrectCRC;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SegmentState"/> со указанными параметрами.
        /// </summary>
        /// <param name="isStarted">The is started</param>
        /// <param name="incorrectCRC">The incorrect CRC.</param>
        public SegmentState(bool isStarted, bool incorrectCRC)
        {
            // This writes the field directly, so IsStarted's clearing logic does not run.
            // SystemServerError is not reset here and keeps its default false.
            this.isStarted = isStarted;
            this.IncorrectCRC = incorrectCRC;
            // The properties are reset in this order. False and empty values never force
            // connectionError, so the object starts with no error.
            this.ConnectionError = false;
            this.ErrorMessage = string.Empty;
            this.GuardantKeyNotFound = false;
            this.HardwareServerError = false;
        }

        /// <summary>
        /// Получает/Устанавливает признак, указывающий, выполнен ли запуск
        /// </summary>
        public bool IsStarted
        {
            get
            {
                return this.isStarted;
            }

            // Stopping clears IncorrectCRC, the error and its message. Starting clears the error
            // and ConnectionWarning but keeps ErrorMessage and IncorrectCRC. connectionError is
            // written to the field, so ConnectionError's setter does not run here.
            set
            {
                this.isStarted = value;
                if (!this.isStarted)
                {
                    this.IncorrectCRC = false;
                    this.connectionError = false;
                    this.ErrorMessage = string.Empty;
                }
                else
                {
                    this.connectionError = false;
                    this.ConnectionWarning = false;
                }
            }
        }

        /// <summary>
        /// Получает/Устанавливает warnings connection
        /// </summary>
        [DataMember]
        public bool ConnectionWarning
        {
            get
            {
                return this.connectionWarning;
            }

            // The field has no DataMember, so it is serialized through this property. The setter
            // has no side effects.
            set
            {
                this.connectionWarning = value;
            }
        }

        /// <summary>
        /// Получает/Устанавливает значение, указывающее, является ли версия контрольной суммы правильной
        /// </summary>
        [DataMember]
        public bool IncorrectCRC
        {
            get
            {
                return this.incorrectCRC;
            }

            // Serialized through this property like ConnectionWarning, with no side effects.
            set
            {
                this.incorrectCRC = value;
            }
        }

        /// <summary>
        /// Получает/Устанавливает признак, указывающий наличие любой ошибки соединения
        /// </summary>
        public bool ConnectionError
        {
            get
            {
                return this.connectionError;
            }

            // Clearing the error also empties ErrorMessage. Setting it true keeps the message.
            set
            {
                this.connectionError = value;
                if (!this.connectionError)
                {
                    this.ErrorMessage = string.Empty;
                }
            }
        }

        /// <summary>
        /// Получает/Устанавливает признак, указывающий, найден ли аппаратный ключ защиты.
        /// </summary>
        public bool GuardantKeyNotFound
        {
            get
            {
                return this.guardantKeyNotFound;
            }

            // True forces connectionError. False leaves connectionError as it was.
            set
            {
                this.guardantKeyNotFound = value;
                if (this.guardantKeyNotFound)
                {
                    this.connectionError = true;
                }
            }
        }

        /// <summary>
        /// Получает/Устанавливает признак, указывающий, была ли ошибка в аппаратном сервере
        /// </summary>
        public bool HardwareServerError
        {
            get
            {
                return this.hardwareServerError;
            }

            // Same rule as GuardantKeyNotFound: true forces connectionError, false leaves it.
            set
            {
                this.hardwareServerError = value;
                if (this.hardwareServerError)
                {
                    this.connectionError = true;
                }
            }
        }

        /// <summary>
        /// Получает/Устанавливает признак, указывающий, была ли ошибка в серверной системы
        /// </summary>
        public bool SystemServerError
        {
            get
            {
                return this.systemServerError;
            }

            // Same rule as GuardantKeyNotFound: true forces connectionError, false leaves it.
            set
            {
                this.systemServerError = value;
                if (this.systemServerError)
                {
                    this.connectionError = true;
                }
            }
        }

        /// <summary>
        /// Получает/Устанавливает сообщение об ошибках.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            // A non-empty message forces connectionError. Null or empty leaves it unchanged.
            set
            {
                this.errorMessage = value;
                if (!string.IsNullOrEmpty(this.errorMessage))
                {
                    this.connectionError = true;
                }
            }
        }
    }
}

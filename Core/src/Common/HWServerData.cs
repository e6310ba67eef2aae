namespace Core.Common
{
    /// <summary>
    /// Хранит данные по серверу управления ресурсами
    /// </summary>
    public sealed class HWServerData
    {
        /// <summary>
        /// Порт сервера управления ресурсами
        /// </summary>
        private int port;
        /// <summary>
        /// Имя сервера управления ресурсами
        /// </summary>
        private string name;
        /// <summary>
        /// Id сервера управления ресурсами
        /// </summary>
        private int id;

        /// <summary>
        /// Порт сервера управления ресурсами
        /// </summary>
        public int Port
        {
            // No range check is made, so any int, including zero or negative, is stored as given.
            get
            {
                return port;
            }

            set
            {
                port = value;
            }
        }

        /// <summary>
        /// Имя сервера управления ресурсами
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            // Null or empty names are accepted unchanged.
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Id сервера управления ресурсами
        /// </summary>
        public int ID
        {
            get
            {
                return id;
            }

            // Any int is stored and nothing here enforces uniqueness.
            set
            {
                id = value;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Core.Common;

namespace Engine.Commands.Managment
{
    /// <summary>
    /// Класс, содержащий параметры для выполнения команд ПУ
    /// </summary>
    public class ManagmentCommandProperties
    {
        #region [Поля]

        /// <summary>
        /// Тип команды управления
        /// </summary>
        private readonly byte managmentCommandType;

        /// <summary>
        /// Тип групп
        /// </summary>
        private readonly bool partitionType;

        /// <summary>
        /// Гуиды нод, с которыми выполняется команда
        /// </summary>
        private readonly ICollection<PairGuids> nodesGuid;

        /// <summary>
        /// Размер параметров (для групп всегда 2, для разделов - 1)
        /// </summary>
        private int partitionSize;

        /// <summary>
        /// Код команды
        /// </summary>
        private int command;

        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="command">Код команды</param>
        /// <param name="managmentCommandType">Тип команды управления</param>
        /// <param name="partitionType">Тип групп</param>
        /// <param name="nodesGuid">Гуиды нод, с которыми должна выполняться команда</param>
        /// <param name="userGuid">GUID пользователя</param>
        /// <param name="partitionSize">Размер параметров (разделы - 1, группы - 2)</param>
        public ManagmentCommandProperties(int command, byte managmentCommandType, bool partitionType, ICollection<PairGuids> nodesGuid, Guid userGuid, int partitionSize)
        {
            // Nothing is validated here; every value is stored exactly as passed.
            this.command = command;
            this.managmentCommandType = managmentCommandType;
            this.partitionType = partitionType;
            // Only the reference is kept, so later changes the caller makes to this collection
            // show through NodesGuid.
            this.nodesGuid = nodesGuid;
            // The private setter is used only here, so the user stays fixed for the object's
            // lifetime.
            this.UserGuid = userGuid;
            // Any int is accepted, although the documented values are 1 for partitions and 2 for
            // groups.
            this.partitionSize = partitionSize;
        }

        #region [Свойства]

        /// <summary>
        /// Тип команды управления
        /// </summary>
        public byte ManagmentCommandType
        {
            get { return managmentCommandType; }
        }

        /// <summary>
        /// Тип групп
        /// </summary>
        public bool PartitionType
        {
            get { return partitionType; }
        }

        /// <summary>
        /// Гуиды нод, с которыми выполняется команда
        /// </summary>
        public ICollection<PairGuids> NodesGuid
        {
            get { return nodesGuid; }
        }

        /// <summary>
        /// GUID пользователя
        /// </summary>
        public Guid UserGuid { get; private set; }

        /// <summary>
        /// Размер параметров (для групп - 2, для разделов - 1)
        /// </summary>
        public int PartitionSize
        {
            get { return partitionSize; }
        }

        /// <summary>
        /// Код команды
        /// </summary>
        public int Command
        {
            get { return command; }
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Common;
using Core.tree;

namespace Core
{
    /// <summary>
    /// Группа пользователей на основном контроллере: поля и списки доступа
    /// </summary>
    public abstract partial class HWUserGroup
    {
        #region Area of fields

        /// <summary>
        /// Режим доступа (см. Mode7ToString)
        /// </summary>
        protected byte allowMode;

        /// <summary>
        /// Группа пользователей включена
        /// </summary>
        protected bool configEnable;

        /// <summary>
        /// Для управления формируется интегральный код
        /// </summary>
        protected bool configIdentific;

        /// <summary>
        /// Право на снятие с охраны
        /// </summary>
        protected bool groupGuardOn;

        /// <summary>
        /// Право на взятие на охрану
        /// </summary>
        protected bool groupGuardOff;

        /// <summary>
        /// Право на сброс тревоги
        /// </summary>
        protected bool groupResetAlarm;

        /// <summary>
        /// Право на перевзятие на охрану
        /// </summary>
        protected bool groupGuardReOn;

        /// <summary>
        /// Право на форсированное снятие с охраны
        /// </summary>
        protected bool forsedOffGuard;

        /// <summary>
        /// Право на отключение групп ИУ
        /// </summary>
        protected bool relayGroupOff;

        /// <summary>
        /// Право на включение групп ИУ (задаётся вместе с отключением)
        /// </summary>
        protected bool relayGroupOn;

        /// <summary>
        /// Право на останов групп ИУ
        /// </summary>
        protected bool relayGroupStop;

        /// <summary>
        /// Право на пуск групп ИУ (задаётся вместе с остановом)
        /// </summary>
        protected bool relayGroupStart;

        /// <summary>
        /// Максимальная команда по одинарному коду
        /// </summary>
        protected byte simpleAction;

        /// <summary>
        /// Максимальная команда по двойному коду
        /// </summary>
        protected byte doubleAction;

        #endregion

        #region Area of properties

        /// <summary>
        /// Разделы, на которые распространяются права группы
        /// </summary>
        [Browsable(false)]
        public NotifyList<IndicatedItem> AllowPartitions { get; set; }

        /// <summary>
        /// Группы ИУ, на которые распространяются права группы
        /// </summary>
        [Browsable(false)]
        public NotifyList<IndicatedItem> AllowRelayGroups { get; set; }

        /// <summary>
        /// Разрешено включение групп ИУ (задаётся свойством RelayGroupOff)
        /// </summary>
        [Browsable(false)]
        public bool RelayGroupOn
        {
            // RelayGroupOff sets this flag together with its own; setting it here alone can leave
            // the two flags different.
            get { return relayGroupOn; }
            set { relayGroupOn = value; }
        }

        /// <summary>
        /// Разрешён пуск групп ИУ (задаётся свойством RelayGroupStop)
        /// </summary>
        [Browsable(false)]
        public bool RelayGroupStart
        {
            get { return relayGroupStart; }
            set { relayGroupStart = value; }
        }

        #endregion

        #region Area of methods

        /// <summary>
        /// Сбрасывает признак "запрограммировано" у приборов "Старт" сегмента группы
        /// (системной группы - всей системы), если такие есть: права групп пользователей
        /// записываются и в них
        /// </summary>
        public virtual void DropStartIfHas()
        {
            // A group outside the tree has no devices to mark.
            if (owner == null)
                return;

            // A group inside a segment scans that segment; a system group, having no segment,
            // scans the whole system.
            CustomTreeNode root = owner.Segment;
            if (root == null)
                root = owner.System;
            if (root == null)
                return;

            // Several Start partitions can sit under one device; the list keeps each device marked
            // only once.
            List<CustomTreeNode> devices = new List<CustomTreeNode>();
            TreeInspector inspector = new TreeInspector(root);
            while (inspector.GetNext())
            {
                StartPartitionTreeNode partition = inspector.Current as StartPartitionTreeNode;
                if (partition == null)
                    continue;

                // The device is the partition's parent node; a partition without a parent is
                // skipped.
                CustomTreeNode device = partition.ParentNode;
                if (device != null && !devices.Contains(device))
                    devices.Add(device);
            }

            // Devices are marked only after the whole walk has collected them.
            foreach (CustomTreeNode device in devices)
                device.DropProgrammed();
        }

        #endregion
    }
}

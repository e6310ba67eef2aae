using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core;
using Core.Events;
using Core.Managment;
using Engine.Managment;

namespace GarmeNex.Partition
{
    /// <summary>
    /// Управление разделом МШС4: состояние раздела по его векторам состояния (RAM 0xE0..0xEC, бит раздела)
    /// и по событиям журнала; цвет плитки и подсказка по состоянию
    /// </summary>
    class PartitionManagment : BaseInputManagment
    {
        public PartitionManagment(BaseCustomInfo info)
        {
            Info = info;
        }

        public override object GetStatusObject()
        {
            // Built afresh from the current flags and condition on every call.
            return ManagmentUtils.GenerateProxyByManagmentItemEvent(ManagmentItemEvent, ManagmentItemCondition, Caption, Description);
        }

        /// <summary>Начальное состояние: по байту на вектор (1 - бит раздела установлен)</summary>
        public override void InitialState(object o)
        {
            // Any argument that is not a byte array is ignored, and the state stays as it was.
            var vector = o as byte[];
            if (vector == null)
                return;

            ManagmentItemEvent = ManagmentUtils.GetManagmentItemEventByVector(vector);
            UpdateManagmentItemCondition();
        }

        /// <summary>Состояние обрыва: в векторе прибор читает только его байт</summary>
        public override void InitialBreakState(object o)
        {
            var vector = o as byte[];
            if (vector == null)
                return;

            // & binds tighter than |, so the Break bit is cleared first and then replaced by what
            // the vector reports. All other flags are kept. For example, Alarm|Break with a vector
            // showing no break becomes Alarm.
            ManagmentItemEvent = ManagmentItemEvent & ~ManagmentItemEvent.Break | ManagmentUtils.GetManagmentStateItemEventByVector(vector);
            UpdateManagmentItemCondition();
        }

        /// <summary>Событие журнала меняет состояние раздела по флагам схемы событий для разделов</summary>
        public override void Event(CustomEventDescriptor hwEvent)
        {
            // Event types missing from the event collection leave the state untouched.
            EventDescription description = EventCollection.Instance.GetEvent(hwEvent.GetEventType());
            if (description == null)
                return;

            // The restored flag and the partition flag scheme decide how the event changes the
            // current flags.
            ManagmentItemEvent = ManagmentUtils.GetConditionByEvent(ManagmentItemEvent, description, hwEvent.IsEventRestored(), GetEventFlagsType());
            UpdateManagmentItemCondition();
        }

        /// <summary>Подсказка плитки: по строке на каждое состояние раздела</summary>
        public override List<Core.Controls.ToolTip> ProcessToolTip()
        {
            var toolTips = new List<Core.Controls.ToolTip>();
            // Adds one line per enum value whose bits are all set, skipping None. Multi-bit enum
            // members appear only when all of their bits are set.
            foreach (ManagmentItemEvent itemEvent in Enum.GetValues(typeof(ManagmentItemEvent)))
            {
                if (itemEvent == ManagmentItemEvent.None || (ManagmentItemEvent & itemEvent) != itemEvent)
                    continue;
                var attributes = (DescriptionAttribute[])typeof(ManagmentItemEvent).GetField(itemEvent.ToString())
                    .GetCustomAttributes(typeof(DescriptionAttribute), false);
                // Uses the Description attribute text when there is one, otherwise the enum name.
                // The name also serves as the image key.
                toolTips.Add(new Core.Controls.ToolTip { ImageKey = itemEvent.ToString(), Text = attributes.Length > 0 ? attributes[0].Description : itemEvent.ToString() });
            }
            return toolTips;
        }

        public override System.Drawing.Color GetItemColor()
        {
            return ManagmentUtils.GetBrushByConditions(ManagmentItemCondition);
        }

        public override bool IsShowAutoUpdate()
        {
            return true;
        }

        /// <summary>Раздел с автоматическим контролем (свойство раздела): команда ему в нарушении - после вопроса</summary>
        public override bool IsAutomaticCheck()
        {
            // Direct cast: Info must be a Partition.Info, otherwise InvalidCastException is
            // thrown.
            return ((Info)Info).AutomaticCheck;
        }

        /// <summary>Отдельного вектора состояния у раздела нет: его состояние - биты векторов прибора</summary>
        public override Type StateVectorType()
        {
            return null;
        }

        public override EventFlagsType GetEventFlagsType()
        {
            return EventFlagsType.Partitions;
        }
    }
}

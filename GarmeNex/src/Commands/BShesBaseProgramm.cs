using System;

using Localization;

using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.tree;

using Engine;
using Engine.Commands;
using Engine.Dialogs;

namespace GarmeNex.Commands
{
    /// <summary>
    /// Базовый класс, для прошивки устройств
    /// </summary>
    public abstract class BShesBaseProgramm : BaseProgramm
    {
        #region Поля

        /// <summary>
        /// Ветка которая соответствует КС объекту
        /// </summary>
        private CustomTreeNode systemNode;

        #endregion Поля

        #region Конструктор

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        /// <param name="key">Ключ в локализации для команды</param>
        protected BShesBaseProgramm(string key)
            : base(key)
        {
        }

        #endregion

        #region Методы

        /// <summary>
        /// The system, its first segment and that segment's controller are resolved in this order,
        /// each from the one before. Fields set before a failing step keep their new values.
        /// </summary>
        protected bool FoundKSG(Guid guid)
        {
            systemNode = dc.GetNode(this, guid).System;
            if (systemNode == null)
            {
                return false;
            }

            // The segment is found by the system's number, not by the node's guid.
            segmentNode = dc.GetSegment(this, systemNode.Info.Number, SegmentIndex.First) as DeviceTreeNode;
            if (segmentNode == null)
            {
                return false;
            }

            ksNode = dc.GetSegmentControllerNode(this, segmentNode.Guid);
            if (ksNode == null)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Получить адаптер.
        /// </summary>
        /// <returns>Удалось ли получить адаптер.</returns>
        protected bool GetAdapter()
        {
            log.Info("Получаем имя сетевого адаптера");

            // segmentNode must already be set, for example by FoundKSG.
            string adapterName = segmentNode.GetDeviceInfo().AdapterName;
            if (string.IsNullOrEmpty(adapterName))
            {
                log.Error(LocString.KeyToString("@+ProgrammID629"), ShowMessageWindows);
                return false;
            }

            Adapter = ApplicationManager.Instance.GetAdapter(adapterName);
            // An unknown adapter name returns false without a message of its own.
            if (Adapter == null)
            {
                return false;
            }
            return true;
        }

        protected void CloseAdapter()
        {
            ApplicationManager.Instance.CloseAdapter(Adapter);
        }
        #endregion Методы

        #region PreCommandCheck

        /// <summary>
        /// Предварительные проверки перед выполнением команды.
        /// </summary>
        /// <returns>В случае, если пользователь не согласен или же например есть уже запущенная команда, то будет возвращен false.</returns>
        /// <remarks>
        /// В данной функции могут производиться любые действия. Например - проверка на multilevel.
        /// </remarks>
        protected bool Check()
        {
            try
            {
                // The flags are reset first, so values from an earlier run cannot survive an early
                // return below.
                needResetKs = false;
                needResetCurrentInfo = false;
                newKsAddres = null;
                newDeviceAddres = null;
                isKsg = false;

                if (KsNode.Guid == CurrNode.Guid)
                {
                    // When the current node is the controller, only the controller branch
                    // reinitializes it.
                    isKsg = true;
                }

                if (this.NeedReinitialize(KsNode))
                {
                    // Переинициализация КС.
                    newKsAddres = Reinitialize(KsNode, false);
                    // A null address means reinitialization failed, and the check stops before
                    // touching the current device.
                    if (newKsAddres == null)
                    {
                        return false;
                    }

                    needResetKs = true;
                }
                if (!isKsg && this.NeedReinitialize(CurrNode))
                {
                    // Переинициализация текущего устройства.
                    newDeviceAddres = Reinitialize(CurrNode, false);
                    if (newDeviceAddres == null)
                    {
                        return false;
                    }

                    needResetCurrentInfo = true;
                }
            }
            catch (Exception)
            {
                // Any exception counts as a failed check and is not logged here.
                return false;
            }

            return true;
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;

using Core.Commands;
using Core.tree;

namespace Core.Controls
{
    /// <summary>
    /// Arguments arrive untyped in one object array, so the callee must know their order and types.
    /// </summary>
    public delegate void CallFunction(object[] parameters);

    public interface IConfiguratorControl
    {
        bool SaveData();
        /// <summary>
        /// Takes and returns an object.
        /// </summary>
        object SetInstance(object instance);
        object GetInstance();
        /// <summary>
        /// Изменения приняты из конфигуратора или из сервера
        /// </summary>
        /// <param name="guids">Измененные элементы</param>
        void NodeChange(ICollection<Guid> guids);
        /// <summary>
        /// Supplies the text a hosting form shows as its caption.
        /// </summary>
        string GetFormCaption();
    }
}

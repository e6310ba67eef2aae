using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Commands;
using Core.Programmers;
using Core.tree;
using Core.Visualizer;

namespace Core
{
    /// <summary>
    /// Регистрация типов плагина (информаций, визуализаторов, команд, программаторов, узлов).
    /// </summary>
    public interface IDevFactory
    {
        /// <summary>
        /// The string key identifies the info; the second overload also binds it to a type and
        /// subtype pair.
        /// </summary>
        void RegisterCustomInfo<T>(string key) where T : BaseCustomInfo;
        void RegisterCustomInfo<T>(string key, byte type, byte subType) where T : BaseCustomInfo;
        /// <summary>
        /// Because of the new() constraint, a visualiser without a public parameterless constructor
        /// cannot be registered.
        /// </summary>
        void RegisterVisualiser<T, I>(VisualiserTypeEnum type) where T : BaseCustomInfo where I : BaseVisualiser, new();
        void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode) where T : BaseCustomInfo where I : BaseCommand;
        void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode, int order) where T : BaseCustomInfo where I : BaseCommand;
        void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode, int order, string enablerMethod) where T : BaseCustomInfo where I : BaseCommand;
        void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, int viewMode, int order, string enablerMethod, string checkerMethod, Keys shortcutKeys) where T : BaseCustomInfo where I : BaseCommand;
        /// <summary>
        /// The only non-generic overload and the only one taking RunType. Types are passed as Type
        /// values, so the compiler does not check the constraints the generic overloads enforce.
        /// </summary>
        void RegisterCustomCommand(Guid guid, Type InfoType, Type CommandType, string name, CommandType type, int viewMode, int order, string enablerMethod, string checkerMethod, Keys shortcutKeys, RunType runType);
        void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, List<int> viewModes) where T : BaseCustomInfo where I : BaseCommand;
        void RegisterCustomCommand<T, I>(Guid guid, string name, CommandType type, List<int> viewModes, int order, string enablerMethod) where T : BaseCustomInfo where I : BaseCommand;
        /// <summary>
        /// Unlike RegisterCustomInfo, T must derive from DeviceCustomInfo.
        /// </summary>
        void RegisterType<T>(string key) where T : DeviceCustomInfo;
        void RegisterProgrammer<T, I>(string version) where T : BaseCustomInfo where I : BaseProgrammer;
        void RegisterTreeNodeForInfo<I, N>() where I : BaseCustomInfo where N : CustomTreeNode;
    }
}

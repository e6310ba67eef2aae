using System;

namespace Core
{
    /// <summary>
    /// Disposable, so the host must dispose every plugin it loads.
    /// </summary>
    public interface IPlugin : IDisposable
    {
        /// <summary>
        /// Регистрация узлов
        /// </summary>
        /// <param name="devFactory">Единственная реализаци Core.Device.UI.DevFactory</param>
        void RegInfos(IDevFactory devFactory);
        /// <summary>
        /// Регистрация визуализаторов
        /// </summary>
        /// <param name="devFactory">Единственная реализаци Core.Device.UI.DevFactory</param>
        void RegVisualisers(IDevFactory devFactory);
        /// <summary>
        /// Регистрация команд
        /// </summary>
        /// <param name="devFactory">Единственная реализаци Core.Device.UI.DevFactory</param>
        void RegCommands(IDevFactory devFactory, Common.ApplicationType appType);
        /// <summary>
        /// Регистрация программаторов
        /// </summary>
        /// <param name="devFactory">Единственная реализаци Core.Device.UI.DevFactory</param>
        void RegProgrammers(IDevFactory devFactory);
        /// <summary>
        /// Регистрация узлов дерева
        /// </summary>
        /// <param name="devFactory">Единственная реализаци Core.Device.UI.DevFactory</param>
        void RegTreeNodesForInfo(IDevFactory devFactory);
        /// <summary>
        /// Регистрация парсеров событий
        /// </summary>
        /// <param name="parserFactory"></param>
        void RegEventParser(Events.IEventParserFactory parserFactory);

        /// <summary>
        /// Вызывается после регистрации всех элементов библиотеки
        /// </summary>
        void Initialize();
    }
}

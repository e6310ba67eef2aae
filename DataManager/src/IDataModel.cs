using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.tree;
using Core.tree.TreeBuilders;
using Core.Common;
using DataManager.Events;
using Core.tree.Utils;
using Core.Events;


namespace DataManager
{
    /// <summary>
    /// Model of the configuration tree: the actions change nodes, and the events below report those
    /// changes to listeners.
    /// </summary>
    public interface IDataModel : ITreeHelper, IDisposable
    {
        #region General

        #region Actions
        /// <summary>
        /// добавляет в модель узел
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        void AddNode(Object sender, CustomTreeNode node);

        /// <summary>
        /// Добавляет дочерние узлы в подкаталоги (по сути рекурсивный AddNode)
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        void AddNodes(Guid guid, TreeNodeCollection nodes);


        /// <summary>
        /// Добавляет узел с указанными параметрами
        /// Для тех мест, где использования AddNodes как-то не десется
        /// (и проще из добавления узла напрямую сделать добавление) 
        /// </summary>
        void AddNode(Object sender, Guid guid, string name, String key, Func<CustomTreeNode, Boolean> func);

        /// <summary>
        /// Уведомляет модель что узел изменен в результате редактирования
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        void NodeEdited(Object sender, Guid guid, string name);

        /// <summary>
        /// возвращает данные выбранного узла, null если не выбран ни один
        /// </summary>
        /// <returns>потомок CustomTreeNode</returns>
        CustomTreeNode GetSelectedNode();

        int GetLastSelectedViewMode();

        /// <summary>
        /// Устанавливает указанный узел как выбранный
        /// </summary>
        void SelectNode(Object sender, CustomTreeNode customNode, int viewMode);

        /// <summary>
        /// Вызывается, когда узел изменил своё местоположение в результате связываания/разъединения с другими узлами 
        /// </summary>
        void NodeLinksChange(Guid guid, IEnumerable<Guid> reason);




        /// <summary>
        /// DeleteNode takes a single node; DeleteNodes takes ids paired with their types, the same
        /// shape that DataNodesDeleteEvent carries.
        /// </summary>
        void DeleteNode(Object sender, CustomTreeNode customNode);

        void DeleteNodes(Object sender, IEnumerable<TypedGuid> delNodes);

        void ChangeView(Object sender, CustomTreeNode customNode, int viewMode);

        /// <summary>
        /// Сообщает всем, что произошел doubleClick (обработчики сами знают, что нужно сделать)
        /// </summary>
        void DoubleClickEmit(Object sender, Guid nodeGuid);

        #endregion




        #region Load/Save

        [Obsolete]
        void BeforeLoadProjectBsl(Object sender);


        /// <summary>
        /// Перезагружает информацию об указанных узлов в бд
        /// </summary>
        void ReloadInfo(IEnumerable<Guid> infos);

        /// <summary>
        /// Применить необходимые изменения, после загрузки свойств в device
        /// Можно перевести в состояние редактирования и назад
        /// </summary>
        /// <param name="sender">отправитель</param>
        [Obsolete]
        void AfterLoadProjectBsl(Object sender);

        /// <summary>
        /// запрещает выделения узлов инициированное программно
        /// при повтором вызове просто ничего не делает. для выхода нужно вызвать ResumeSelections()
        /// </summary>
        void StopSelections(Object sender);

        /// <summary>
        /// Разрешает выделения узлов инициированное программно
        /// </summary>
        void ResumeSelections(Object sender);

        /// <summary>
        /// Обновление состояния узлов (icons - например, узлы, которые не созданы - не активны)
        /// </summary>
        void InvalidateNode(Object sender, IEnumerable<Guid> nodes);

        /// <summary>
        /// Вызывается для уведомления об окончании чего-либо
        /// </summary>
        void DoneSomethingEmit(Object sender);



        #endregion

        #endregion



        #region Querie/model methods

        IEnumerable<CustomTreeNode> GetPlanarDataModel();

        BuilderTypeEnum GetModelType();

        CustomTreeNode GetNode(Guid guid, int InfoID);

        /// <summary>
        /// Возвращает корень модели
        /// </summary>
        CustomTreeNode GetRootNode();

        /// <summary>
        /// Достает все сегменты
        /// В том числе и Общую конфигурацию)
        /// </summary>
        List<CustomTreeNode> GetSegments();

        /// <summary>
        /// Достает все группы глобального раздела
        /// </summary>
        IEnumerable<Guid> GetGlobalPartiotionGroups();

        /// <summary>
        /// Возвращает ссылку на узел зная его NID
        /// </summary>
        CustomTreeNode GetNodeByNid(string nid);

        /// <summary>
        /// Регистрирует NID
        /// </summary>
        bool AddNid(string nid, CustomTreeNode node);

        /// <summary>
        /// Дерегистрирует NID
        /// </summary>
        bool DelNid(string nid);

        #region States 

        DataModelStatus GetState();

        /// <summary>
        /// The sender is passed along with the status so the change can be attributed to its
        /// source.
        /// </summary>
        void SetState(Object sender, DataModelStatus newSatus);

        #endregion 

        /// <summary>
        /// Получение данных HW-сервера по его идентификатору
        /// </summary>
        Core.Common.HWServerData GetHWServerDataById(int serverID);

        /// <summary>
        /// Получение массива данных об all HW-серверах в системе
        /// </summary>
        IEnumerable<Core.Common.HWServerData> GetHWServersData();
        #endregion



        #region Нижеследующее не является частью этой модели. Нужен размещать где-то кроме
        /// <summary>
        /// Сохранить структурированное хранилище событий
        /// </summary>
        void SaveEvents(IEnumerable<CustomEventDescriptor> events);

        /// <summary>
        /// Возвращает список классов реализующих интерфейс IEventParser (дескрипторов)
        /// </summary>
        IDictionary<string, int> GetParsers();

        /// <summary>
        /// Регистрирует класс реализующий интерфейс IEventParser (дескриптор)
        /// </summary>
        void AddParser(string parserClassName, int ID);
        #endregion



        #region Events


        #region Actions

        /// <summary>
        /// NodeType in DataEvent is null unless the three-argument constructor was used.
        /// </summary>
        event EventHandler<DataEvent> DataNew;

        [Obsolete()]
        event EventHandler Destroy;



        /// <summary>
        /// Начали редактирование имени узла
        /// </summary>
        event EventHandler<DataEvent> NodeEdit;

        /// <summary>
        /// Добавили узел
        /// </summary>
        event EventHandler<DataNodesAddEvent> NodeAdd;


        /// <summary>
        /// Выбрали узел
        /// </summary>
        event EventHandler<DataEvent> NodeSelect;




        /// <summary>
        /// Сменил узел своё местоположение в результате связываания/разъединения с другими узлами 
        /// </summary>
        event EventHandler<DataEvent> NodeLinksChanged;

        /// <summary>
        /// Любое изменение в отображении узла
        /// </summary>
        event EventHandler<DataEvent> NodeChangeView;




        /// <summary>
        /// Вызывается перед удалением
        /// </summary>
        event EventHandler<DataNodesDeleteEvent> BeforeNodeDelete;

        /// <summary>
        /// Вызывается после удаления
        /// </summary>
        event EventHandler<DataNodesDeleteEvent> AfterNodeDelete;

        /// <summary>
        /// Uses its own delegate, which carries only the new model type and no sender.
        /// </summary>
        event ModelTypeChanging ModelTypeChangingItem;

        event EventHandler<DataNodeChangeEvent> NodeChange;

        /// <summary>
        /// Обнвление состояния узлов (icons - например, узлы, которые не созданы - не активны)
        /// </summary>
        event EventHandler<NodesArgs> NodesInvalidate;

        event EventHandler<ModelStatus> DataModelStatusChanged;

        /// <summary>
        /// Вызывается при двойном клике
        /// </summary>
        event EventHandler<DoubleClickEvent> DoubleClickEmited;

        event EventHandler DoneSomething;

        #endregion




        #region Load/Save

        /// <summary>
        /// загрузка 
        /// </summary>
        [Obsolete()]
        event EventHandler BeforeLoadProjectEvent;

        /// <summary>
        /// материализация
        /// </summary>
        [Obsolete()]
        event EventHandler AfterLoadProjectEvent;


        /// <summary>
        /// These Action events pass no sender and no arguments; handlers only learn that the step
        /// happened.
        /// </summary>
        event Action BeforeLoadProject;

        event Action AfterLoadProject;


        event Action BeforeLoadInfos;

        event Action AfterLoadInfos;

        /// <summary>
        /// Перед подготовкой свойств к сохранению
        /// </summary>
        event EventHandler BeforeSaveProject;
        
        /// <summary>
        /// После подготовки свойств
        /// </summary>
        event EventHandler AfterSaveProject;

        #endregion




        #endregion
    }

    /// <summary>
    /// Определяет возможные состояния модели
    /// </summary>
    public enum DataModelStatus
    {
        /// <summary>
        /// Values are implicit, counting from 0 in declaration order, so inserting or reordering
        /// members shifts every later value wherever the values are stored or compared as numbers.
        /// </summary>
        Empty,
        Add,
        Change,
        Browse,
        Search,
        Import,
        Delete,
        New,
        None,
        Busy,
        Idle,
        Editing,
        Opening,
        Inactived,
        Null,
        Offline,
        Ready,
        Restoring,
        UnLink,
        /// <summary>Модель снова в покое после загрузки или правки (то же, что Browse): формы перестраивают меню</summary>
        Updated = Browse,
        // the model restored from a configuration and under management: the sweepers fill in it and
        // the management panels take their data in it, so these name the one state Ready
        RestoreComplete = Ready,
        /// <summary>
        /// A third alias for Ready. ToString returns one name for all three aliases, and two of
        /// them cannot appear as separate case labels in one switch.
        /// </summary>
        Managment = Ready
    }
    /// <summary>
    /// Receives only the new model type; no sender is passed.
    /// </summary>
    public delegate void ModelTypeChanging(BuilderTypeEnum modelType);
}

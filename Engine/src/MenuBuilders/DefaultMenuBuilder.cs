/*
 * Builds the context-menu items for a selection of tree nodes. GetActions first filters the
 * selection in place through SaveNodesGuid, which also stores the surviving nodes in appliesNodes.
 * It then adds the Add submenu and Remove items, the items of each menu group in key order, any
 * additional commands, and an optional Configure item. Each command item is wired to CommandClick,
 * which later runs its command on the stored nodes for which that command is enabled in the
 * current view mode. Subclasses customise the menu through GetViewMode, VisiblePropertiesItem,
 * AddMenuGroups and GetAdditionalActions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core;
using Core.Commands;
using Core.Common;
using Core.Controls;
using Core.Logger;
using Core.tree;
using Core.tree.TreeBuilders;
using Core.Visualizer;
using Engine.Commands;
using Engine.Controls.Actions;
using Engine.Properties;
using LocString = Localization.LocString;

namespace Engine.MenuBuilders
{
    public class DefaultMenuBuilder : IMenuBuilder
    {
        ///<summary>
        ///Контроллер данных
        ///</summary>
        private readonly DataController DataController = ApplicationManager.Instance.GetDataController();

        /// <summary>
        /// Taken once from the application manager when the builder is created; every error below
        /// is logged by message key.
        /// </summary>
        private readonly Logger logger = ApplicationManager.Instance.GetLogger();

        /// <summary>
        /// Filled by AddMenuGroups. Because the dictionary is sorted by its int key, GetActions
        /// emits the groups in ascending key order, whatever order they were added in.
        /// </summary>
        protected readonly SortedDictionary<int, MenuGroup> menuGroups = new SortedDictionary<int, MenuGroup>();

        /// <summary>
        /// Snapshot of the selection taken by the last GetActions call. CommandClick reads it when
        /// an item is clicked, so a command acts on the nodes selected when the menu was built.
        /// </summary>
        protected readonly List<PairNodes> appliesNodes = new List<PairNodes>();

        public DefaultMenuBuilder()
        {
            // AddMenuGroups is virtual and runs here, from the base constructor, so an override
            // runs before the derived class's constructor body.
            ClearMenuGroup();
        }

        ///<summary>
        ///Получение режима отображения меню
        ///</summary>
        protected virtual int GetViewMode()
        {
            // The base builder always uses mode 0. The mode is passed to every command lookup and
            // enabled check, so overriding it changes which commands appear.
            return 0;
        }

        public int ViewMode
        {
            get
            {
                return GetViewMode();
            }
        }

        /// <summary>
        /// When an override returns false, GetActions leaves out the Configure item.
        /// </summary>
        protected virtual bool VisiblePropertiesItem
        {
            get { return true; }
        }

        /// <summary>
        /// Mutates the caller's collection. Nodes whose Guid the data controller cannot resolve are
        /// logged and removed, and the remaining nodes are copied into appliesNodes.
        /// </summary>
        protected virtual void SaveNodesGuid(ICollection<PairNodes> nodes)
        {
          
            appliesNodes.Clear();
            var list = new List<PairNodes>();
            
            foreach (var node in nodes)
            {
                if (DataController.GetNode(this, node.Node.Guid) != null)
                {
                    appliesNodes.Add(new PairNodes(node.Node, node.ParentGuid));
                }
                else 
                {
                    list.Add(node);
                    const bool result = false;
                    logger.Error("RcsLogick_message_builder_node_error", result, node.Node, node.Node.Guid, node.ParentGuid);
                }
            }

            // Removal happens after the first loop because removing from the collection while
            // enumerating it would invalidate the enumerator.
            foreach (var node in list)
            {
                nodes.Remove(node);
            }
        }

        /// <summary>
        /// Описание прибора из таблицы типов: по типу и подтипу, под которыми модуль зарегистрировал ключ
        /// (ключи таблицы и модуля у прибора могут различаться), иначе по ключу
        /// </summary>
        private static Core.DeviceTypes.DeviceDescription GetDeviceDescription(string key)
        {
            // If the key is registered as a custom plugin type, the plugin's type and subtype
            // select the description; otherwise the key itself is used.
            PluginDescription plugin;
            var devices = ApplicationManager.Instance.GetDevicesCollection();
            return DevFactory.Instance.GetCustomTypes().TryGetValue(key, out plugin)
                ? devices.GetDeviceDescription(plugin.DeviceType, plugin.DevicesubType)
                : devices.GetDeviceDescription(key);
        }

        /// <summary>
        /// The sender must be a NodeDropDownItem, since the cast throws otherwise. The command runs
        /// only on stored nodes where it is enabled. For example, with three nodes selected and the
        /// command disabled on one, it runs on the other two. If it is enabled on none, nothing
        /// runs and an error is logged.
        /// </summary>
        protected void CommandClick(object sender, EventArgs e)
        {
            BaseCommand command = ((NodeDropDownItem)sender).Command;
            if (command != null)
            {
                var nodes = new List<PairGuids>();

                foreach (PairNodes node in appliesNodes)
                {
                    bool enabled = DevFactory.Instance.GetCommandEnabled(command.Guid, node.Node.Info, GetViewMode());
                    if (enabled)
                    {
                        nodes.Add(new PairGuids(node.Node.Guid, node.ParentGuid));
                    }
                }

                if (nodes.Count == 0)
                {
                    logger.Error("RcsLogick_message_builder_command_empty_node", command.GetType().ToString(), ViewMode.ToString());
                    return;
                }

                // Each pair passes the node Guid with its parent Guid, together with the command's
                // own parameters.
                ApplicationManager.Instance.GetProgrammer().Run(command, nodes, command.GetParametrs());
            }
            else
            {
                logger.Error("RcsLogick_message_builder_command_empty", sender.ToString());
            }
        }

        /// <summary>
        /// Static and independent of the selection; nothing happens unless a properties-form
        /// delegate has been assigned on the event manager.
        /// </summary>
        protected static void ShowConfigure(object sender, EventArgs e)
        {
            if (ApplicationManager.Instance.GetEventManager().ActivatePropertiesForm != null)
            {
                ApplicationManager.Instance.GetEventManager().ActivatePropertiesForm();
            }
        }

        ///<summary>
        ///Добавление необходимых действий в меню (добавление устройств, настройка устройств и т.д.)
        ///</summary>
        ///<param name="nodes">Элемент, для которого создается меню</param>
        public virtual List<ToolStripItem> GetActions(ICollection<PairNodes> nodes)
        {
            // The order of the steps below fixes the menu layout: Add/Remove block, group
            // sections, additional commands, then Configure.
            var list = new List<ToolStripItem>();
            // Must run first: it trims nodes before any items are built from it, and it fills
            // appliesNodes for CommandClick.
            SaveNodesGuid(nodes);

            // Добавить, удалить, скопировать, вырезать
            list.AddRange(CreateToolStripItems(nodes));

            foreach (var menugroup in menuGroups)
            {
                list.AddRange(CreateToolStripItems(nodes, menugroup.Value));
            }

            list.AddRange(GetAdditionalToolStripItems());

            // Настройки
            if (VisiblePropertiesItem)
            {
                var configure = new NodeContextMenuStripItem(LocString.KeyToString("RcsLogic_MenuBuilders_configure"), Engine.Properties.Resources.Action_Configure, ShowConfigure);
                list.Add(configure);
            }

            return list;
        }

        private void ClearMenuGroup()
        {
            menuGroups.Clear();
            AddMenuGroups();
        }

        /// <summary>
        /// Empty in the base class, so the base builder has no group sections; overrides add
        /// entries to menuGroups.
        /// </summary>
        protected virtual void AddMenuGroups()
        {
        }

        /// <summary>
        /// Оставшиеся элементы меню
        /// </summary>
        ///<param name="nodes">Выделенные элементы</param>
        ///<param name="menuGroupCopy">Текущая группа меню</param>
        private List<ToolStripItem> CreateToolStripItems(ICollection<PairNodes> nodes, MenuGroup menuGroupCopy)
        {
            var toolStripItems = new List<ToolStripItem>();

          
            // MergeActions yields the command Guids of the group's command type for the whole
            // selection in the current view mode.
            var cGuids = DevFactory.Instance.MergeActions(nodes, menuGroupCopy.CommandType, ViewMode);
            if (cGuids.ListAny())
            {
                //создадим общую менюшку
                ToolStripDropDownItem userActionsMenuItem = null;
                int userActionsMenuCount = 0;
                // A group with a non-empty caption gets its own submenu. Without a caption, its
                // items go straight into the returned list.
                if (!string.IsNullOrEmpty(menuGroupCopy.Text))
                {
                    userActionsMenuItem = new NodeAllDropDownItem(menuGroupCopy.Text);
                }

                foreach (var cGuid in cGuids)
                {
                    var command = DevFactory.Instance.GetCommand(cGuid);
                    if (command != null && command.IsVisible(nodes))
                    {
                        var icon = ApplicationManager.Instance.GetResourceManager().GetIcon(command.GetIconKey(), 16);
                        var item = new NodeAllDropDownItem(LocString.KeyToString(DevFactory.Instance.GetCommandName(cGuid)), command, CommandClick, icon);
                        // The enabled state is taken from the first selected node only, even when
                        // several are selected.
                        item.Enabled = DevFactory.Instance.GetCommandEnabled(cGuid, nodes.First().Node.Info, GetViewMode());
                        var item2 = item as IContextMenuStripItem;
                        if (item2 != null)
                        {
                            item2.SetShortcutKeys(DevFactory.Instance.GetCommandShortcutKeys(cGuid));
                        }

                        if (userActionsMenuItem != null)
                        {
                            userActionsMenuItem.DropDownItems.Add(item);
                            //инкремент пункта меню
                            userActionsMenuCount++;

                        }
                        else
                        {
                            toolStripItems.Add(item);
                        }
                    }
                }

                // The submenu and its trailing separator are added only if at least one visible
                // command went into it. Uncaptioned groups never add a separator here.
                if (userActionsMenuItem != null && userActionsMenuCount > 0)
                {
                    toolStripItems.Add(userActionsMenuItem);
                    toolStripItems.Add(new ToolStripSeparator());
                }
            }

            return toolStripItems;
        }


        ///<summary>
        ///Первоначальные элементы контекстного меню
        ///</summary>
        ///<param name="nodes">Выделенные элементы</param>
        ///<returns></returns>
        private List<ToolStripItem> CreateToolStripItems(ICollection<PairNodes> nodes)
        {
            // Builds the Add submenu from the first selected node, then appends the Remove group;
            // an empty selection yields no items.
            var list = new List<ToolStripItem>();
            if (nodes.Count == 0) return list;

            var node = nodes.First().Node;

            if (node == null)
            { 
            const bool result = false; logger.Error("RcsLogick_message_builder_empty_node_toolstrip",result, new object());
            return list;
            }
           

            var resourceManager = ApplicationManager.Instance.GetResourceManager();

            //добавляем меню "Добавить"
            var addMenu = new NodeAllDropDownItem(LocString.KeyToString("RcsLogic_MenuBuilders_add"), Engine.Properties.Resources.Plus, null, LocString.KeyToString("RcsLogic_MenuBuilders_canadd"));

            IModelCounter counter = null;

            List<Guid> cGuids = DevFactory.Instance.GetCommandsFromCustomInfo(node.Info.GetType(),
                                                                              CommandType.Add,
                                                                              ViewMode);
            // If the node's own info type offers no Add commands, those of its parent's info type
            // are used instead.
            if (cGuids.Count <= 0)
            {
                if (node.ParentNode != null)
                {
                    cGuids = DevFactory.Instance.GetCommandsFromCustomInfo(node.ParentNode.Info.GetType(),
                                                                           CommandType.Add, ViewMode);
                }
            }
            if (cGuids.Count > 0)
            {
                foreach (var cGuid in cGuids)
                {                   
                    var command = DevFactory.Instance.GetCommand(cGuid);

                    if (command != null && command.IsVisible(nodes))
                    {
                        //получаем иконку
                        var image = ApplicationManager.Instance.GetResourceManager().GetIcon(command.GetIconKey(), 16);
                        var commandItem = new NodeContextMenuStripItem(LocString.KeyToString(DevFactory.Instance.GetCommandName(cGuid)),
                                                                       command,
                                                                       CommandClick,
                                                                       true,
                                                                       image); //элемент меню интерфейса и комманда
                        commandItem.Enabled = DevFactory.Instance.GetCommandEnabled(cGuid, node.Info, GetViewMode());

                        // Only AddNode commands get a count badge. The counter is reused across
                        // commands and fetched again for this node when it does not cover the
                        // key's type.
                        var addcommand = command as AddNode;
                        if (addcommand != null)
                        {
                            var key = DevFactory.Instance.GetCustomInfoTypeByKey(addcommand.InfoKey);
                            if (key != null)
                            {
                                //если счетчик не создан, то создаем его
                                if (counter == null)
                                {
                                    counter = DataController.GetCounter(node.Guid, key);
                                }

                                if (counter != null)
                                {
                                    if (!counter.ContainsType(key))
                                    {
                                        counter = DataController.GetCounter(node.Guid, key);
                                    }

                                    if (counter != null)
                                    {
                                        //сколько можно добавить данных элементов
                                        (commandItem as NodeDropDownItem).NumeratorCount = counter.GetCanAddCount(key, node.Guid);
                                    }
                                }
                            }
                        }

                        addMenu.DropDownItems.Add(commandItem);
                    }
                }
            }

            //создаем общий счетчик типов
            counter = DataController.GetCounter(node.Guid);

            //если объект может содержать другие (если это не системный элемент и не элемент сегмента), то
            //мы создаем пункт меню "Создать", который бы содержал в себе список устройств все того, что можно добавить
            var builderType = DataController.GetDataModelType();
            // True for the Extended and Logical data models; it decides how the segment controller
            // is located below.
            bool iNomenu = (builderType == BuilderTypeEnum.Extended || 
                builderType == BuilderTypeEnum.Logical);
            SegmentControlTreeNode segmentController = null;
            // In those models a system node finds its controller through its first SegmentTreeNode
            // child; every other node uses the segment Guid of its own data node.
            if (iNomenu && node is SystemTreeNode)
            {
                var seg = ((TreeNode)node).Nodes.OfType<SegmentTreeNode>().FirstOrDefault();
                if (seg != null)
                {
                    var segmentGuid = seg.Guid;
                    segmentController = DataController.GetSegmentControllerNode(this, segmentGuid);
                }
            }
            else
            {
                segmentController = DataController.GetSegmentControllerNode(this, DataController.GetNode(this, node.Guid).SegmentGuid);
            }

            if (counter != null)
            {
                // Add-by-type items appear only when the general counter exists and either a
                // segment controller was found or the node is a system node outside the Extended
                // and Logical models.
                if (segmentController != null || (node is SystemTreeNode && !iNomenu))
                {
                    List<Guid> commandGuids = DevFactory.Instance.GetCommandsFromCustomInfo(counter.GetInfoType(), CommandType.AddByType, ViewMode);
                    if (commandGuids.Count > 0)
                    {
                        //если к нам можно добавить несколько элементов различного типа, то мы делаем рассортировку
                        List<Type> types = counter.GetAddedTypes();
                        // With one addable type, its items go directly under Add. With two or
                        // more, each type gets its own submenu, titled by the type's public static
                        // GetSubMenuText.
                        bool IsMoreElements = types.Count > 1;
                        foreach (Type type in types)
                        {
                            ToolStripItem dt;

                            if (IsMoreElements)
                            {
                                var method = type.GetMethod("GetSubMenuText", BindingFlags.Public | BindingFlags.Static);
                                string str = method.Invoke(null, new object[] { }) as string;
                                var resultIndex = addMenu.DropDownItems.Add(new NodeAllDropDownItem(str));
                                dt = addMenu.DropDownItems[resultIndex];
                            }
                            else
                                dt = addMenu;


                            var method2 = type.GetMethod("GetPossibleVisualisers",
                                                         BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                            // FlattenHierarchy lets the static GetPossibleVisualisers be inherited
                            // from a base type, and the type itself is passed as its argument. The
                            // result lists the keys offered as items.
                            ICollection<string> visualizerKeys = (ICollection<string>)method2.Invoke(null, new object[] { type });

                            foreach (string visualizerKey in visualizerKeys)
                            {
                                Image img = null;
                                Type customInfoType = DevFactory.Instance.GetCustomInfoTypeByKey(visualizerKey);
                                var visualiser = DevFactory.Instance.GetVisualiser(VisualiserTypeEnum.List, customInfoType);
                                if (visualiser != null)
                                {
                                    img = resourceManager.GetIcon(visualiser.Key);

                                    // A blank 16×16 bitmap stands in when a visualiser exists but
                                    // has no icon. Without a visualiser, the item gets no image.
                                    if (img == null)
                                        img = new Bitmap(16, 16);
                                }

                                // Every item uses the first AddByType command. The same command
                                // instance is handed to each item, and its InfoKey is reassigned
                                // on every pass.
                                var command = DevFactory.Instance.GetCommand(commandGuids[0]);
                                if (command != null)
                                {
                                    var addcommand = command as AddNode;
                                    if (addcommand != null)
                                    {
                                        addcommand.InfoKey = visualizerKey;
                                        Core.DeviceTypes.DeviceDescription description = GetDeviceDescription(visualizerKey);
                                        string name = description.Name;

                                        var item = new NodeAllDropDownItem(name, command, CommandClick, true, img);
                                        (item as NodeDropDownItem).NumeratorCount = counter.GetCanAddCount(customInfoType, node.Guid);
                                        item.Enabled = DevFactory.Instance.GetCommandEnabled(commandGuids[0], node.Info, GetViewMode());
                                        item.ToolTipText = description.Description;
                                        ((ToolStripDropDownItem)dt).DropDownItems.Add(item);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // The Add submenu is included only if something was put into it.
            if (addMenu.DropDownItems.Count > 0)
            {
                //добавляем в меню
                list.Add(addMenu);
            }

            //добавляем основные пункты меню (удаление, копирование и т.д.)
            IEnumerable<ToolStripItem> toolStripItems = CreateToolStripItems(nodes, new MenuGroup(null, CommandType.Remove));

            // The first Remove item gets the Delete key as its shortcut.
            if (toolStripItems.Count() > 0)
            {
                //а здесь мы уже перебрасываем комманду удаления и добавляем ее в список команд, предварительно поставив необходимые настройки
                var item2 = toolStripItems.First() as IContextMenuStripItem;
                if (item2 != null)
                {
                    item2.SetShortcutKeys(Keys.Delete);
                }

                list.AddRange(toolStripItems);
            }
            // A separator closes this block whenever it produced any item.
            if (list.Count > 0)
            {
                list.Add(new ToolStripSeparator());
            }

            return list;
        }

        protected virtual ICollection<AdditionalCommand> GetAdditionalActions()
        {
            // Null, like an empty collection, means no additional section.
            return null;
        }

        private IEnumerable<ToolStripItem> GetAdditionalToolStripItems()
        {
            var list = new List<ToolStripItem>();
            ICollection<AdditionalCommand> commands = GetAdditionalActions();

            if (commands == null || commands.Count() <= 0)
            {
                return list;
            }

            // The leading separator is added before commands are filtered, once the collection is
            // non-empty.
            list.Add(new ToolStripSeparator());

            foreach (var command in commands)
            {
                if (command == null)
                    continue;

                // Visibility is checked against an empty selection, not the current nodes.
                if (!command.IsVisible(new List<PairNodes>()))
                    continue;

                Image icon = null;

                // An icon is looked up only when the command supplies a key; otherwise the item
                // has no image.
                if (command.GetIconKey() != null)
                {
                    icon = ApplicationManager.Instance.GetResourceManager().GetIcon(command.GetIconKey(), 16);
                }

                var item = new NodeContextMenuStripItem(command.GetCommandName(), command, CommandClick, icon);

                list.Add(item);
            }
            return list;
        }
    }
}

/*
 * Builds a control's context menu from the actions a menu builder returns for the selected nodes
 * and, when the UnifiedToolstrip setting is on, extra tool strips as well. Derived classes supply
 * the main tool strip, the context menu owner, the standard items, the builder and the selection
 * through virtual methods. By default these return null, an empty array, a DefaultMenuBuilder and
 * an empty list. PrepareMenu is the entry point. It reverts the previous merge, clears the shared
 * toolStripsManager, and passes each new strip to MergeMenu, which places it after the panel's
 * existing controls and merges it into the main strip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telvanor.Configuration;
using Core.Commands;
using Engine.Controls.Actions;
using Engine.Controls.Menu;
using Engine.MenuBuilders;
using Engine.Utils;

namespace Engine.Controls.Common
{
    /// <summary>
    /// Реализует механизмы добавления меню, панелей инструментов и т.д. 
    /// </summary>
    public class MenuContainerControl : CommonContainerControl
    {
        private IContainer components;

        /// <summary>
        /// Holds tool strips by name during one PrepareMenu pass; it is cleared every pass, after
        /// the previous merge is reverted.
        /// </summary>
        protected ToolStripsManager toolStripsManager = new ToolStripsManager();

        /// <summary>
        /// Создает новый экземпляр <see cref="MenuContainerControl"/>.
        /// </summary>
        public MenuContainerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обеспечивает получение главной панели инструментов, в которую встраиваются остальные панели.
        /// </summary>
        /// <returns>Объект, который реализует меню главного интерфейса.</returns>
        protected virtual ToolStrip GetMainToolStrip()
        {
            // With the null default, MergeMenu skips every strip and PrepareMenu skips the revert,
            // so only the context menu is built.
            return null;
        }

        /// <summary>
        /// Обеспечивает получение контрола, который будет использован при построении контекстного меню.
        /// </summary>
        /// <returns>Контрол, к которому привязывается контекстное меню.</returns>
        protected virtual Control GetContextMenuOwner()
        {
            return null;
        }

        /// <summary>
        /// Добавляет стандартное меню в контекстное меню
        /// </summary>
        /// <returns>Перечень пунктов стандатрного меню.</returns>
        protected virtual ToolStripItem[] GetStandardMenu()
        {
            var standartMenu = new List<ToolStripItem>();

            return standartMenu.ToArray();
        }

        /// <summary>
        /// Обеспечивает получение строителя меню
        /// </summary>
        /// <returns>Интерфейс строителя меню</returns>
        protected virtual IMenuBuilder GetMenuBuilder()
        {
            return new DefaultMenuBuilder();
        }

        /// <summary>
        /// Возвращает выделенные объекты
        /// </summary>
        /// <returns>Интерфейс выделенных объектов</returns>
        protected virtual ICollection<PairNodes> GetSelectedNodes()
        {
            return new List<PairNodes>();
        }

        /// <summary>
        /// Does nothing when there is no main strip or when mainControl already has a direct child
        /// with the strip's name, so a repeat strip is neither merged nor subscribed again.
        /// </summary>
        private void MergeMenu(Control mainControl, ToolStrip toolStrip)
        {
            var mainToolStrip = GetMainToolStrip();
            if (mainToolStrip == null) return;
            // The strip is sized to its unconstrained preferred size, so it is as wide as its
            // items need.
            var size = toolStrip.GetPreferredSize(new Size(0, 0));
            toolStrip.Width = size.Width;

            var tulStripDuplicates = mainControl.Controls.Find(toolStrip.Name, false);
            if (tulStripDuplicates.Length > 0) return;

            mainControl.SuspendLayout();

            try
            {
                // x becomes the smallest left edge among the existing controls and y their summed
                // widths. For example, controls at X 0 and 120 with widths 100 and 80 give Left =
                // 0 + 180 = 180. An empty panel gives 0.
                var x = 0;
                if (mainControl.Controls.Count > 0)
                {
                    x = mainControl.Controls[0].Location.X;
                }

                int y = 0;
                foreach (Control control in mainControl.Controls)
                {
                    x = Math.Min(x, control.Location.X);
                    y += control.Width;
                }
               
               
                toolStrip.Left = x + y;


                // No leading separator is added to strips whose name starts with toolStripMain, or
                // to any strip when the main strip is still empty.
                if (!toolStrip.Name.StartsWith("toolStripMain") && mainToolStrip.Items.Count > 0)
                    toolStrip.Items.Insert(0, new ToolStripSeparator());

                ToolStripManager.Merge(toolStrip, mainToolStrip);
               
                toolStrip.BeginDrag += toolStrip_BeginDrag;
                toolStrip.EndDrag += toolStrip_EndDrag;
                toolStrip.LocationChanged += toolStrip_LocationChanged;
            }
            finally
            {
                mainControl.ResumeLayout();
            }
            
        }

        protected void PrepareMenu()
        {
            // Off the UI thread, the call is queued with BeginInvoke and returns at once, so the
            // menu exists only after the queued call runs.
            if (toolStripContainer.TopToolStripPanel.InvokeRequired)
            {
                Action action = PrepareMenu;
                BeginInvoke(action);
                return;
            }
            var selectedNodes = GetSelectedNodes();
            var contextMenu = new ContextMenuStripAdv();
            contextMenu.Name = "toolStripMenu";
            contextMenu.Items.AddRange(GetStandardMenu());
            if (contextMenu.Items.Count > 0)
                contextMenu.Items.Add(new ToolStripSeparator());
            toolStripContainer.TopToolStripPanel.SuspendLayout();
            try
            {
                // The old merge is undone before the manager is cleared, so the previous items
                // leave the main strip before new strips are built.
                if (GetMainToolStrip() != null)
                    RevertMerge(GetMainToolStrip());
                toolStripsManager.Clear();
                // With no selection, the context menu keeps only the standard items and their
                // separator.
                if (selectedNodes.Any())
                {
                    var menuBuilder = GetMenuBuilder();
                    var actions = menuBuilder.GetActions(selectedNodes);
                    if (actions.Count > 0)
                        foreach (var item in actions)
                        {
                            // The setting is read once per action and defaults to false. When it
                            // is off, actions reach only the context menu.
                            if (Telvanor.Configuration.Configuration.Instance.GetBoolParameter("UnifiedToolstrip", false) && item is IToolStripItem && item is ToolStripDropDownItem)
                            {
                                var dropDownItem = (ToolStripDropDownItem) item;

                                if (((IToolStripItem) item).ToolStripName != null)
                                {
                                    var toolstrip = toolStripsManager.GetToolStrip(((IToolStripItem) item).ToolStripName);
                                    var toolButton = ToolStripTools.CreateToolStripButton(dropDownItem);
                                    toolstrip.Items.Add(toolButton);
                                    MergeMenu(toolStripContainer.TopToolStripPanel, toolstrip);

                                }
                                else
                                    if (dropDownItem.DropDownItems.Count > 0)
                                    {
                                        // A drop-down item with sub-items becomes a strip keyed by
                                        // its Name, or by its Text when Name is empty. That strip
                                        // gets one button per drop-down sub-item, and OfType skips
                                        // other entries such as separators.
                                        var toolstrip = toolStripsManager.GetToolStrip(item.Name != string.Empty ? item.Name : item.Text);
                                        foreach (var subItem in dropDownItem.DropDownItems.OfType<ToolStripDropDownItem>())
                                        {
                                            var toolButton = ToolStripTools.CreateToolStripButton((ToolStripDropDownItem) subItem);
                                            toolstrip.Items.Add(toolButton);
                                        }
                                        MergeMenu(toolStripContainer.TopToolStripPanel, toolstrip);
                                    }
                                    else
                                    {
                                        var toolButton = ToolStripTools.CreateToolStripButton(dropDownItem);
                                        var toolstrip = new ToolStrip(toolButton);
                                        // A single item gets its own strip named toolStripMain_
                                        // plus a fresh Guid. MergeMenu's name check then finds no
                                        // duplicate, and the strip gets no leading separator.
                                        toolstrip.Name = String.Format("{0}_{1}", "toolStripMain", Guid.NewGuid());
                                        MergeMenu(toolStripContainer.TopToolStripPanel, toolstrip);
                                    }

                            }
                            // These checks run whatever the setting is, so one action can give
                            // both a toolbar button and a context menu entry.
                            if (item is IContextMenuStripItem)
                            {
                                var menuItem = ContextMenuStripBuilder.CreateToolStripButton(item);
                                contextMenu.Items.Add(menuItem);
                            }
                            if (item is ToolStripSeparator)
                                contextMenu.Items.Add(item);
                        }
                }
            }
            finally
            {
                toolStripContainer.TopToolStripPanel.ResumeLayout();
            }
            // Disposing a trailing separator takes it out of the menu. For example, standard items
            // with no actions would otherwise leave the separator added after them as the last
            // entry.
            if (contextMenu.Items.Count > 0 && contextMenu.Items[contextMenu.Items.Count-1] is ToolStripSeparator)
                contextMenu.Items[contextMenu.Items.Count - 1].Dispose();
            // Mono keeps every menu item with a shortcut and fires it while its menu keeps the control it was given (replacing
            // the menu does not clear that): the replaced menu is disposed, else its Удалить (Delete) removes its own node
            GetContextMenuOwner().ContextMenuStrip?.Dispose();
            GetContextMenuOwner().ContextMenuStrip = contextMenu;

        }
      
        /// <summary>
        /// Высвобождает все ресурсы, занятые объектом.
        /// </summary>
        /// <param name="disposing">
        /// Значение <c>true</c> для высвобождения управляемых и неуправляемых ресурсов;
        /// <c>false</c> для высвобождения только неуправляемых ресурсов.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        /// <summary>
        /// Отменить слияние меню с тулбаром. Mono бросает ArgumentNullException, когда ничего не слито
        /// (.NET тогда ничего не делает).
        /// </summary>
        private static void RevertMerge(ToolStrip target)
        {
            try
            {
                ToolStripManager.RevertMerge(target);
            }
            catch (ArgumentNullException)
            {
            }
        }
    }
}

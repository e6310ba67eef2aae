// Stand-in for ToolBoxControls (ToolBoxContainer), written for Telvanor from its callers
// (Management's ManagmentToolBox derives from it): a user control filled by a DataToolBoxPanel,
// passing on the panel's tile events.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ToolBoxControls
{
    public class ToolBoxContainer : UserControl
    {
        /// <summary>The panel that draws the tiles.</summary>
        protected DataToolBoxPanel toolBoxPanel;

        public ToolBoxContainer()
        {
            toolBoxPanel = new DataToolBoxPanel { Dock = DockStyle.Fill, Name = "toolBoxPanel" };
            toolBoxPanel.ClickObject += o => ClickObject?.Invoke(o);
            toolBoxPanel.DoubleClickObject += o => DoubleClickObject?.Invoke(o);
            toolBoxPanel.MoveObject += items => MoveObject?.Invoke(items);
            Controls.Add(toolBoxPanel);
        }

        /// <summary>A tile was clicked; the panel's selection is already updated.</summary>
        public event Action<IDataPanelObject> ClickObject;

        /// <summary>A tile was double-clicked.</summary>
        public event Action<IDataPanelObject> DoubleClickObject;

        /// <summary>Tiles were dragged to new places.</summary>
        public event Action<ICollection<MovingDataPanelObject>> MoveObject;

        public void AddItem(DataPanelItem item)
        {
            toolBoxPanel.AddItem(item);
        }

        public void ClearSelection()
        {
            toolBoxPanel.ClearSelection();
        }

        /// <summary>Repaints the tiles (their colours and texts may have changed).</summary>
        public virtual void ReDraw()
        {
            if (toolBoxPanel.InvokeRequired && toolBoxPanel.IsHandleCreated)
                toolBoxPanel.BeginInvoke(new MethodInvoker(toolBoxPanel.Invalidate));
            else
                toolBoxPanel.Invalidate();
        }
    }
}

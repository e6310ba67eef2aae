/*
 * Adapts a management object for a data panel. Text, short text, colour, tooltip and guid are all
 * read from the wrapped object, and items sort by its Number. The constructor asks the data
 * controller for the segments of the owner's system. More than one segment marks the item as a
 * group, which later prefixes tooltip captions with the segment's text.
 */
using System;
using Core.Managment;
using System.Drawing;
using ToolBoxControls;
using Engine.Utils.TextGenerators;

internal sealed partial class ManagmentDataItem: IComparable, IDataPanelObject
{
    private readonly Core.Managment.BaseManagment m_Managment;
    private readonly bool IsGroup;

    private readonly Engine.DataController _dataController = Engine.ApplicationManager.Instance.GetDataController();

    public BaseManagment Managment { get { return m_Managment; } }
    
    public ManagmentDataItem(Core.Managment.BaseManagment managment)
    {
        m_Managment = managment;

        // Evaluated only once, so IsGroup stays fixed for the item's lifetime.
        var segments = _dataController.GetSegments(this, managment.Info.Owner.SystemGuid);
        if (segments.Count > 1)
            IsGroup = true;
    }

    public string GetText()
    {
        if (!string.IsNullOrEmpty(m_Managment.Info.Name))
            return m_Managment.Info.Name;
        else
            return TextDecorator.Run(m_Managment.Info.Owner);
    }

    public string GetShortText()
    {
        return m_Managment.Info.Number.ToString();
    }

    public Color GetColor()
    {
        return m_Managment.GetItemColor();
    }

    public DataToolTip GetToolTip()
    {
        DataToolTip dataToolTip = new DataToolTip();
        // Rebuilds and stores the tooltip entries on every call before reading them, so each call
        // shows current data.
        this.m_Managment.ToolTip = this.m_Managment.ProcessToolTip();
        dataToolTip.Caption = GetToolTipCaption(this.m_Managment.Caption, this.m_Managment.Description);
        if (this.IsGroup && this.m_Managment.Info.Owner.Segment != null)
            dataToolTip.Caption = string.Format("{0} {1}", TextDecorator.Run(m_Managment.Info.Owner.Segment), dataToolTip.Caption);
        foreach (Core.Controls.ToolTip toolTip in this.m_Managment.ToolTip)
        {
            Image image = Engine.ApplicationManager.Instance.GetResourceManager().GetIcon(toolTip.ImageKey);
            dataToolTip.List.Add(new ToolBoxControls.DataToolTipItem(image, toolTip.Text));
        }
        return dataToolTip;
    }

    public Guid GetGuid()
    {
        return m_Managment.NodeId;
    }

    public int CompareTo(object obj)
    {
        var managment = obj as ManagmentDataItem;
        // Anything that is not a ManagmentDataItem compares as equal.
        if (managment == null)
            return 0;

        // For example, Number 5 against 3 returns 1, 3 against 3 returns 0, and 2 against 3
        // returns -1.
        if (m_Managment.Number > managment.Managment.Number)
            return 1;

        if (m_Managment.Number == managment.Managment.Number)
            return 0;

        return -1;
    }
}

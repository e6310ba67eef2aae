using System;
using System.Drawing;
using System.Windows.Forms;
using Engine.Dialogs;
using Localization;

namespace Telvanor.GUI.Common.Dialogs
{
    /// <summary>
    /// Выбор типа группы, которая создаётся, когда реле переносят на сегмент:
    /// общая выходная группа или зона (АЗ либо зона тушения - по типу диалога).
    /// </summary>
    public class OutputGroupTypeDialog : BaseOKCancelDialog
    {
        public enum DialogType
        {
            AlertZoneChooser,
            ExtinguisherZoneChooser
        }

        public enum GroupType
        {
            GroupOutput,
            ZoneAlert,
            ExtinguisherZone
        }

        private readonly RadioButton _groupOutputButton;
        private readonly RadioButton _zoneButton;
        private readonly GroupType _zoneType;

        public OutputGroupTypeDialog(DialogType dialogType)
        {
            // Any DialogType other than AlertZoneChooser selects the extinguisher zone.
            _zoneType = dialogType == DialogType.AlertZoneChooser ? GroupType.ZoneAlert : GroupType.ExtinguisherZone;
            // Set here as well as on OK, so a dialog closed without OK reports the zone type,
            // which matches the radio button checked by default.
            TypeGroup = _zoneType;

            Text = LocString.KeyToString("CommonGUIlibrary.Resources1.OutputGroupType");
            ClientSize = new Size(300, 110);

            _zoneButton = new RadioButton
                              {
                                  Location = new Point(12, 12),
                                  Size = new Size(276, 20),
                                  Checked = true,
                                  Text = LocString.KeyToString(dialogType == DialogType.AlertZoneChooser
                                                                   ? "CommonGUIlibrary.Resources1.Zone1Node"
                                                                   : "EngineResource.ExtinguisherZone")
                              };
            _groupOutputButton = new RadioButton
                                     {
                                         Location = new Point(12, 38),
                                         Size = new Size(276, 20),
                                         Text = LocString.KeyToString("CommonGUIlibrary.Resources1.OutputGroup1Node")
                                     };
            // Both radio buttons sit directly in the dialog, so checking one clears the other.
            Controls.Add(_zoneButton);
            Controls.Add(_groupOutputButton);
        }

        /// <summary>Выбранный тип группы</summary>
        public GroupType TypeGroup { get; private set; }

        public override void btOK_Click(object sender, EventArgs e)
        {
            // Read only on OK, before the base handler runs, so TypeGroup already holds the choice
            // when the dialog closes.
            TypeGroup = _groupOutputButton.Checked ? GroupType.GroupOutput : _zoneType;
            base.btOK_Click(sender, e);
        }
    }
}

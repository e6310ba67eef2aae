/*
 * Models one hardware user: its property-grid entries, a modal editor that reads a proximity key
 * through the segment's adapter and stores it as the user's password, and a mapper to and from the
 * controller's user table row. Info keeps the key as a Password byte array plus a PasswordType
 * code, and DigitalKey and ProximityKey only show a masked form of it. ProximityKeyEditor first
 * checks that the segment has an adapter and that a ReadRAM call answers, then opens
 * ProximityKeyForm, and rejects a key already held by any proximity-type user in the same segment.
 * Prog_ver1 converts between Info and RowUser_ver1, swapping password type codes 0 and 1 in both
 * directions.
 */
namespace GarmeNex.HWUsers.User
{
    using Core;
    using Core.Attributes;
    using Core.ConfigCreation;
    using Core.Programmers;
    using Core.tree;
    using Core.Visualizer;
    using Engine;
    using Localization;
    using Localization.Attributes;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Xml.Serialization;

    /// <summary>
    /// User tree object; the grid chooses which key property to show from PasswordType, and
    /// RootMode and DeleteCommandEnabler depend on the user number.
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BSheS_8.HWUsers.User")]
    public class Info : HWUser
    {

        /// <summary>Название типа в дереве</summary>
        public static string TypeDescription()
        {
            return Localization.LocString.KeyToString("@+Пользователь");
        }
        #region Fields

        protected string digitalKey;
        protected string proximityKey;
        #endregion


        #region Constructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected Info()
        {
            // Fixed type and subtype codes for this node kind; PasswordType starts at 2, which
            // Prog_ver1 writes to the row as type 7.
            type = 0xFF;
            subType = 0x71;
            passwordType = 2;
            digitalKey = LocString.KeyToString("@+Нет");
            proximityKey = LocString.KeyToString("@+Нет");
        }

        #endregion

        #region Properities

        /// <summary>
        /// The setter stays usable from code, so Prog_ver1.MapToObj can assign the number read from
        /// a row, while ReadOnly only locks it in the property grid.
        /// </summary>
        [Core.Attributes.PropertyOrder(120)]
        [DisplayNameLoc("@+BaseRelayID677")]
        [CategoryLoc("@+BaseRelayID87")]
        [ReadOnly(true)]
        public override int Number
        {
            get { return base.Number; }
            set { base.Number = value; }
        }



        /// <summary>
        /// Shown only when PasswordType is 0. It never exposes the key: it gives an empty string
        /// when Password is null and six asterisks otherwise.
        /// </summary>
        [CategoryLoc("@+User_InfoID113")]
        [Editor(typeof(DiqitalPasswordEditor), typeof(UITypeEditor))]
        [ReadOnly(true)]
        [Core.Attributes.PropertyOrder(210)]
        [XmlIgnore]
        [DisplayNameLoc("@+User_InfoID528")]
        [DynamicPropertyFilter("PasswordType", "0")]
        public string DigitalKey
        {
            get
            {
                if (Password == null) return string.Empty;
                return "******";
            }
        }

        /// <summary>
        /// Shown only when PasswordType is 1. It shares display name and order 210 with DigitalKey,
        /// and the two filters match different values, so at most one of them appears.
        /// ProximityKeyEditor hands this masked text back after a successful edit.
        /// </summary>
        [Core.Attributes.PropertyOrder(210)]
        [DisplayNameLoc("@+User_InfoID528")]
        [Editor(typeof(ProximityKeyEditor),typeof(UITypeEditor))]
        [ReadOnly(true)]
        [XmlIgnore]
        [CategoryLoc("@+User_InfoID113")]
        [DynamicPropertyFilter("PasswordType", "1")]
        public string ProximityKey
        {
            get
            {
                if (Password == null) return string.Empty;
                return "******";
            }
        }

        #endregion


        /// <summary>
        /// Sets isChanged and then calls DropProgrammedForKSG, the same call the group's setters
        /// make after a change.
        /// </summary>
        public void SetChange()
        {
            isChanged = true;
            DropProgrammedForKSG();
        }


        /// <summary>
        /// Always the inverse of RootMode, so user number 31 reports false.
        /// </summary>
        [CategoryLoc("@+Отладка")]
        [XmlIgnore]
        [ReadOnly(true)]
        public bool DeleteCommandEnabler
        {
            get { return !RootMode; }
        }
        
        /// <summary>
        /// True for user number 31 in addition to whatever the base reports; number 31 gives true
        /// even when base.RootMode is false.
        /// </summary>
        public override bool RootMode
        {
            get { return number == 31 || base.RootMode; }
        }
    }

    /// <summary>
    /// Every early exit returns base.EditValue with the incoming value, which UITypeEditor returns
    /// as is, so the password stays unchanged.
    /// </summary>
    public class ProximityKeyEditor : UITypeEditor
    {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && provider != null)
            {
                var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                if (service != null)
                {
                    // Looks up the controller node for the edited user's segment and that
                    // segment's adapter; with no adapter an error box is shown and editing stops.
                    SegmentDevTreeNode parent = ApplicationManager.Instance.GetDataController().GetSegmentControllerNode(this, ((global::GarmeNex.HWUsers.User.Info)context.Instance).Owner.SegmentGuid);
                    IAdapter adapter = ApplicationManager.Instance.GetAdapter(parent.SegmentGuid);
                    if (adapter == null)
                    {
                        Core.MessageBox.Show(
                            LocString.KeyToString("@+ProgrammID629"),
                            LocString.KeyToString("@+GetProgrammVersionID806"),
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return base.EditValue(context, provider, value);
                    }
                    // The ReadRAM reply is only checked for null: a null result or null Data shows
                    // the check-the-port message and leaves the value as it was.
                    var test = adapter.ReadRAM(parent.GetDeviceInfo().Addres, 2, 0x00);
                    if (test == null || test.Data == null)
                    {
                        Core.MessageBox.Show(
                            LocString.KeyToString("@+Проверьте порт подключения"),
                            LocString.KeyToString("@+GetProgrammVersionID806"),
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return base.EditValue(context, provider, value);
                    }
                   // The using block disposes the form on every path, including the early return
                   // on a duplicate key.
                   using (var proximityKey = new global::GarmeNex.Dialogs.ProximityKeyForm((((global::GarmeNex.HWUsers.User.Info)context.Instance)).Owner))
                   {
                   if (service.ShowDialog(proximityKey) == DialogResult.OK)
                    {
                        // A null Password from the form leaves the user's password untouched, but
                        // value is still refreshed below.
                        if (proximityKey.Password != null)
                        {
                            DataController cont = ApplicationManager.Instance.GetDataController();
                            List<CustomTreeNode> users = cont.GetUsers(this, ((global::GarmeNex.HWUsers.User.Info)context.Instance).Owner.SegmentGuid);
                            // Each user in the segment with PasswordType 1 whose Password bytes
                            // equal the new key stops the edit with an error naming that user's
                            // CustomAddres, before anything is written.
                            foreach (HWUserTreeNode user in users)
                            {
                                if (user.UserInfo.PasswordType == 0x01)
                                    if (Engine.Utils.Arrays.Equal(user.UserInfo.Password, proximityKey.Password))
                                    {
                                        Core.MessageBox.Show(
                                            LocString.KeyToString("@+User_InfoID894") + user.CustomAddres,
                                            LocString.KeyToString("@+User_InfoID807"),
                                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        return base.EditValue(context, provider, value);
                                    }
                            }
                            ((Info)context.Instance).Password = proximityKey.Password;
                            ((Info)context.Instance).Owner.DropProgrammed();
                        }
                        // Once the key is stored and Owner.DropProgrammed has been called, value
                        // becomes the masked ProximityKey text (six asterisks), which
                        // base.EditValue returns to the grid.
                        value = ((Info)context.Instance).ProximityKey;
                    }
                   }
                }
            }
            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// Modal style makes the grid show a button that opens EditValue; without a context the
        /// base style is used.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if (context != null)
                return UITypeEditorEditStyle.Modal;
            return base.GetEditStyle(context);
        }
    }

    /// <summary>
    /// Converts between a user Info and a RowUser_ver1 table row.
    /// </summary>
    [XmlRoot(Namespace = "BSheS_8.HWUsers.User")]
    public class Prog_ver1
    {
        private readonly DataController _controller = ApplicationManager.Instance.GetDataController();

        public DataMap ObjToMap(DataMapTable table, Info info)
        {
        
            // The parent node under info.Owner.ParentGuid supplies the group number; without it no
            // row is built and null is returned.
            var node = _controller.GetNode(this, info.Owner.ParentGuid);
            if (node == null)
                return null;

            global::GarmeNex.TableParams.RowUser_ver1 row = (global::GarmeNex.TableParams.RowUser_ver1)(table.CreateRow());
            // A user with no password is written as six 0xFF bytes.
            if (info.Password != null)
                row.Password = info.Password;
            else
                row.Password = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

            row.UserNumber = info.Number;
            // The row keeps the group number one lower: parent number 3 is stored as 2, and
            // MapToObj adds the 1 back.
            row.GroupNumber = node.Info.Number - 1;
            row.NumberType = false;
            row.IsEnable = true;
            
            // Object code 0 becomes row 1, 1 becomes 0 and 2 becomes 7; any other value leaves
            // row.PasswordType as CreateRow set it.
            switch (info.PasswordType)
            {
                case 0x00:
                    row.PasswordType = 0x01;
                    break;
                case 0x01:
                    row.PasswordType = 0x00;
                    break;
                case 0x02:
                    row.PasswordType = 0x07;
                    break;
            }
            return row;
        }

        public void MapToObj(global::GarmeNex.TableParams.RowUser_ver1 row, Info info)
        {
            // All assignments run while the holder from ConfigModeSingle.GetHolder() is held; it
            // is disposed once the row is copied.
            using(ConfigModeSingle.GetHolder())
            {
            info.Password = row.Password;
            info.Number = row.UserNumber;
            info.GroupNumber = row.GroupNumber + 1;
            // Inverse of ObjToMap: row 0 gives 1, row 1 gives 0, and any other code, 7 included,
            // gives 2.
            switch (row.PasswordType)
            {
                case 0x00:
                    info.PasswordType = 0x01;
                    break;
                case 0x01:
                    info.PasswordType = 0x00;
                    break;
                default:
                    info.PasswordType = 0x02;
                    break;
            }
            }
        }
    }

    /// <summary>
    /// Sets only the Key, hwuser, on the base visualiser.
    /// </summary>
    [XmlRoot(Namespace = "BSheS_8.HWUsers.User")]
    class Visualiser : BaseVisualiser
    {
        public Visualiser()
        {
            Key = "hwuser";
        }
    }
}

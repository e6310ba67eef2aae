/*
 * Wraps a CustomTreeNode as a node of an Aga TreeViewAdv tree and exposes the values the tree's
 * columns read: display text, icons, firmware version, type names, check state, and connection,
 * CRC and license status texts. It copies the wrapped node's Guid and ParentGuid at construction.
 * TreeHolder keys saved expansion by that pair, and TreeNodesList files entities under them.
 * Display text comes from an optional CustomTextDecorator or else from the base Node text, and
 * edits are written back to the wrapped node's CustomName. The connection and CRC properties query
 * ApplicationManager's listener manager and data controller on every read. Apart from the system
 * node's server and license checks, they report only on segments the data controller lists for the
 * current user.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Telvanor.Configuration;
using Telvanor.GUI.Common.TreeStates;
using Core;
using Core.Common;
using Core.Common.Descriptions;
using Core.DeviceTypes;
using Core.Managment;
using Core.tree;
using Engine;
using Engine.Guardant;
using Localization;

namespace Telvanor.GUI.Common.TreeEnvironment {
	/// <summary>
	/// Описывает структуру, хранимую в дереве
	/// </summary>
	public class TreeEntity : Node, IContainCustomTreeNode, IGuid {
		/// <summary>
		/// The wrapped node: every type, state and status check below reads it, and the Text setter
		/// writes its CustomName.
		/// </summary>
		private readonly CustomTreeNode customTreeNode;

		/// <summary>
		/// Optional; when null, the shown text lives in the base Node text instead.
		/// </summary>
		private readonly CustomTextDecorator textDecorator;

		/// <summary>
		/// Cache for the translucent icon made by GrayScaleImage; once set, it is returned whatever
		/// transparency is asked for.
		/// </summary>
		private Image image;

		/// <summary>
		/// Copied from the wrapped node at construction and not kept in sync afterwards; together
		/// with parentGuid it forms the key TreeHolder uses to remember expansion.
		/// </summary>
		private Guid guid;
		private Guid parentGuid;
		private bool editMode;

		/// <summary>
		/// Without a decorator, Text reads and writes the base Node text, which SetTextDecor or the
		/// Text setter fills later.
		/// </summary>
		public TreeEntity(CustomTreeNode treeNode) {
			customTreeNode = treeNode;
			Guid = treeNode.Guid;
			ParentGuid = treeNode.ParentGuid;
		}

		/// <summary>
		/// The base text is seeded with the decorator's rendering, and edit mode starts off so Text
		/// shows the full decorated string.
		/// </summary>
		public TreeEntity(CustomTreeNode treeNode, CustomTextDecorator text) : base(text.ToString()) {
			customTreeNode = treeNode;
			Guid = treeNode.Guid;
			ParentGuid = treeNode.ParentGuid;
			textDecorator = text;
			EditMode = false;
		}

		public Guid Guid {
			get { return guid; }
			set { guid = value; }
		}

		public Guid ParentGuid {
			get { return parentGuid; }
			set { parentGuid = value; }
		}

		/// <summary>
		/// Refreshes the shown text from the given node rather than the wrapped one. With a
		/// decorator, its address, key and name go into Number, TypeTitle and Description; without
		/// one, only the name is used.
		/// </summary>
		public void SetTextDecor(CustomTreeNode node) {
			if (textDecorator == null) {
				base.Text = node.CustomName;
				return;
			}
			textDecorator.Number = node.CustomAddres;
			textDecorator.TypeTitle = node.CustomKey;
			textDecorator.Description = node.CustomName;
		}

		/// <summary>
		/// Режим редактирования имени
		/// </summary>
		public bool EditMode {
			get { return editMode; }
			set { editMode = value; }
		}

		/// <summary>
		/// Текст, выводимый в дереве
		/// </summary>
		public override string Text {
			get {
				if (textDecorator == null) return base.Text;
				// While editing, only the bare description is shown, so the user edits the name
				// without the number and type title.
				return EditMode ? textDecorator.Description : textDecorator.ToString();
			}
			// Writes go to the decorator's Description when there is one, otherwise to the base
			// text; the resulting name is copied to the wrapped node's CustomName, and setting
			// always leaves edit mode.
			set {
				if (textDecorator == null) base.Text = value; else textDecorator.Description = value;
				if (CustomNode != null) {
					customTreeNode.CustomName = textDecorator != null ? textDecorator.Description : value;
				}
				EditMode = false;
			}
		}

		public string WasProgrammedText {
			get {
				// Only programmable nodes get a status; which of the two key strings is returned
				// depends on whether the state is WasProgrammed.
				if (!(customTreeNode is IProgrammable)) return string.Empty;
				return customTreeNode.State == TreeNodeState.WasProgrammed ? 
					"LocKeys.wasProgrammed" : 
					"LocKeys.wasNotProgrammed";
			}
		}
		public string WasInitedText {
			get {
				// Uses the same two key strings, chosen by the plug's IsInitialized result.
				if (!(customTreeNode.Info is SignalLinePlugClass)) return string.Empty;
				return (((SignalLinePlugClass)customTreeNode.Info).IsInitialized()
				? "LocKeys.wasProgrammed"
				: "LocKeys.wasNotProgrammed");
			}
		}

		/// <summary>
		/// Draws a copy of Image through a colour matrix that keeps red, green and blue and
		/// multiplies alpha by transparency/255. For 125 that is about 0.49, so the icon comes out
		/// roughly half transparent. The result is cached in image, so later calls return the first
		/// copy even if Image or the transparency changes.
		/// </summary>
		private Image GrayScaleImage(byte transparency) {
			if (image != null) return image;
			Image img = Image;
			Bitmap bitmap = new Bitmap(img.Width, img.Height);
			float alpha = transparency / 255f;
			float[][] ptsArray =
				new float[5][] {
					new float[5] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f },
					new float[5] { 0.0f, 1.0f, 0.0f, 0.0f, 0.0f },
					new float[5] { 0.0f, 0.0f, 1.0f, 0.0f, 0.0f },
					new float[5] { 0.0f, 0.0f, 0.0f, alpha, 0.0f },
					new float[5] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f }
				};
			ColorMatrix cm = new ColorMatrix(ptsArray);
			ImageAttributes imAtt = new ImageAttributes();
			imAtt.SetColorMatrix(cm);
			using (Graphics g = Graphics.FromImage(bitmap)) {
				g.CompositingMode = CompositingMode.SourceOver;
				g.CompositingQuality = CompositingQuality.HighQuality;
				g.DrawImage(img,
							new Rectangle(0, 0, img.Width, img.Height),
							0, 0, bitmap.Width, bitmap.Height,
							GraphicsUnit.Pixel, imAtt
				);
			}
			image = bitmap;
			return image;
		}
		/// <summary>
		/// Иконка узла дерева
		/// </summary>
		public Image NodeIcon {
			get {
				// New programmable nodes are drawn with the translucent icon; any other node uses
				// its ordinary Image.
				if (customTreeNode is IProgrammable &&
					customTreeNode.State == TreeNodeState.New
				) {
					return GrayScaleImage(125);
				}
				return Image;
			}
		}

		public Image BSLNodeIconPlug {
			get {
				// Same rule for new BSL child nodes; this shares the cached translucent icon with
				// NodeIcon.
				if (customTreeNode is BSLChildTreeNode &&
					customTreeNode.State == TreeNodeState.New
				) {
					return GrayScaleImage(125);
				}
				return Image;
			}
		}

		public Image ManagmentImage {
			get {
				// Looks up the node's image in InfoLoader by Guid, passing the node's own Image
				// along with the request.
				return InfoLoader.Instance.GetImage(customTreeNode.Guid, Image);
			}
		}

		public string ManagmentStatus {
			get {
				// Each read queues the Guid for an InfoLoader request and then returns whatever
				// data it currently holds for it.
				InfoLoader.Instance.AddItemToRequest(customTreeNode.Guid);
				return InfoLoader.Instance.GetData(customTreeNode.Guid);
			}
		}

		/// <summary>
		/// Walks from this entity up through Parent, comparing Guids, while parents are TreeEntity.
		/// It returns true when entity is this node itself or such an ancestor, and false once the
		/// chain reaches a parent that is not a TreeEntity.
		/// </summary>
		public bool IsChildTo(TreeEntity entity) {
			TreeEntity item = this;
			while (item != null) {
				if (item.Guid == entity.Guid) return true;
				item = (item.Parent as TreeEntity);
			}
			return false;
		}

		public CustomTreeNode CustomNode {
			get {
				return customTreeNode;
			}
		}

		public string Version {
			get {
				string result = string.Empty;
				// Only LON devices report a version. A reading of 0 or 0xFF yields an empty
				// string, while for example 12 is formatted into the localized firmware version
				// text.
				if (CustomNode.Info is LonDevice) {
					int ver = ((DeviceCustomInfo)CustomNode.Info).FirmwareVersion;
					result = (ver == 0 || ver == 0xFF) ?
							 string.Empty : string.Format(LocString.KeyToString("LocKeys.firmwareVersion"), ver);
				}
				return result;
			}
		}

		public Image NewFirmwareVersionAvailable {
			get {
				return null;
			}
		}

		public string TypeDesc {
			get {
				if (!(CustomNode is SegmentDevTreeNode)) return string.Empty;
				return CustomNode.Info.TypeName;
			}
		}

		public string AllTypesDesc {
			get {
				// Type names are shown only for device and output infos; a missing wrapped node
				// also gives an empty string.
				if (CustomNode == null ||
					(!(CustomNode.Info is DeviceCustomInfo) &&
					!(CustomNode.Info is BaseOutputInfo))
				) return string.Empty;
				return customTreeNode.Info.TypeName;
			}
		}

		public CheckState Checked {
			get {
				// For the system node the state summarises all listened segments. None started
				// gives Unchecked, some but not all (say 1 of 3) gives Indeterminate, and all
				// started gives Checked. An empty item list counts as Unchecked.
				if (customTreeNode is SystemTreeNode) {
					var count = ApplicationManager.Instance.GetListenerManager().GetItems();
					int checkCount = ApplicationManager.Instance.GetListenerManager().GetItems().Count(
						item => ApplicationManager.Instance.GetListenerManager().GetSegmentState(item) != null &&
								ApplicationManager.Instance.GetListenerManager().GetSegmentState(item).IsStarted);
					if (checkCount == 0) {
						return CheckState.Unchecked;
					}
					if (count.Count() > checkCount) {
						return CheckState.Indeterminate;
					}
					return CheckState.Checked;
				} else {
					// Any other node is Checked only when its own segment state exists and is
					// started.
					SegmentState state = ApplicationManager.Instance.GetListenerManager().GetSegmentState(customTreeNode.Guid);
					if (state != null && state.IsStarted) {
						return CheckState.Checked;
					}
				}
				return CheckState.Unchecked;
			}
		}

		/// <summary>
		/// Строка со статусом подключения устройства
		/// </summary>
		public string ConnectionStateText {
			get {
				DataController dataController = ApplicationManager.Instance.GetDataController();
				BaseListenerManager manager = ApplicationManager.Instance.GetListenerManager();

				// Nodes outside the current user's segment list, or with no segment state yet,
				// show no text.
				List<Guid> guids = dataController.GetSegmentsForUser(this, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid());
				if (guids.Contains(CustomNode.Guid)) {
					var segmentState = manager.GetSegmentState(customTreeNode.Guid);
					return (segmentState == null) ? string.Empty : GetStringValue(CustomNode.Guid, segmentState);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Only a missing key or an exhausted license produce text; a found key and any other state
		/// give an empty string.
		/// </summary>
		private string GetGuardantStateDesc(GuardantKeyState keyState) {
			switch (keyState) {
				case GuardantKeyState.KeyFound:
					return string.Empty;
				case GuardantKeyState.KeyNotFound:
					return LocString.KeyToString("LocKeys.serverProotectKeyNotFound");
				case GuardantKeyState.OutOfLicense:
					return LocString.KeyToString("LocKeys.serverProotectKeyCantRead");
			}
			return string.Empty;
		}

		private static string GetStatusText(SegmentState state) {
			// If the used_connection_warning setting (default true) is false, the status is blank.
			// Otherwise an error wins over stopped, and a started segment shows warning or normal.
			if (!Telvanor.Configuration.Configuration.Instance.GetBoolParameter("used_connection_warning", true)) {
				return string.Empty;
			}
			if (state.ConnectionError) {
				return LocString.KeyToString("LocKeys.common.error");
			}
			if (!state.IsStarted) {
				return LocString.KeyToString("LocKeys.common.stopped");
			}
			return state.ConnectionWarning ? LocString.KeyToString("LocKeys.warning") : LocString.KeyToString("LocKeys.normal");
		}

		private string GetStringValue(Guid parentGuid, SegmentState state) {
			if (parentGuid == Guid.Empty) {
				return string.Empty;
			}

			DataController dataController = ApplicationManager.Instance.GetDataController();
			if (dataController == null) {
				return string.Empty;
			}

			string lblConnectionReport = GetStatusText(state);
			// With no error message, the status is wrapped with the segment controller's text and
			// firmware version when the controller node can be found; otherwise the bare status is
			// returned.
			if (string.IsNullOrEmpty(state.ErrorMessage)) {
				SegmentControlTreeNode scn = dataController.GetSegmentControllerNode(this, parentGuid);
				if (scn != null) {
        			lblConnectionReport = string.Format(LocString.KeyToString("LocKeys.versionConnectionStatus"),
					       scn.Text, scn.GetDeviceInfo().FirmwareVersion, GetStatusText(state));
      			}
			}
			return lblConnectionReport;
		}

		/// <summary>
		/// Иконка, с обозначением подключения устрйоства
		/// </summary>
		public Image ConnectionStateImage {
			get {
				DataController dataController = ApplicationManager.Instance.GetDataController();
				List<Guid> guids = dataController.GetSegmentsForUser(this, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid());
				if (guids.Contains(CustomNode.Guid)) {
					SegmentState state = ApplicationManager.Instance.GetListenerManager().GetSegmentState(customTreeNode.Guid);
					// Green needs a known state that is started and has no connection error. A
					// missing state, a stopped segment or an error shows red, and nodes outside
					// the user's segments get no icon.
					if (state != null && (!state.ConnectionError && state.IsStarted)) {
						return Properties.Resources.GreenRange;
					}
					return Properties.Resources.RedRange;
				}
				return null;
			}
		}

		/// <summary>
		/// Строка со статусом соотвествия CRC
		/// </summary>
		public string CRCStateText {
			get {
				var manager = ApplicationManager.Instance.GetListenerManager();
				// Checks run in order: a system node without server connection reports that first.
				// In a non-Administrator application, the system node then shows only the
				// protection key state.
				if ((CustomNode.Guid == CustomNode.SystemGuid) &&
					(!ApplicationManager.Instance.GetListenerManager().GetSystemServerConnection())
				) {
					return LocString.KeyToString("LocKeys.noServerConnection");
				}
				if (ApplicationManager.Instance.ApplicationType != ApplicationType.Administrator
							&& (CustomNode.Guid == CustomNode.SystemGuid)) {
					if (!manager.GetSystemServerConnection()) return string.Empty;
					return GetGuardantStateDesc(manager.GetGuardantKeyState());
				}
				DataController dataController = ApplicationManager.Instance.GetDataController();
				List<Guid> guids = dataController.GetSegmentsForUser(this, Telvanor.Configuration.Configuration.Instance.CurrentUser.GetUserGuid());
				if (guids.Contains(CustomNode.Guid)) {
					SegmentState state = manager.GetSegmentState(customTreeNode.Guid);
					if (state == null) return string.Empty;

					// For the user's segments, the error message and the CRC mismatch text are
					// joined directly, so either, both or neither may appear.
					string errors = string.Empty;
					if (!string.IsNullOrEmpty(state.ErrorMessage)) {
						errors = state.ErrorMessage;
					}
					errors += state.IncorrectCRC ? LocString.KeyToString("LocKeys.CRCNotMatch") : string.Empty;

					return errors;
				}
				return string.Empty;
			}
		}

		public override string ToString() {
			return Text;
		}

		public Guid GetGuid() {
			return Guid;
		}

		public CustomTreeNode GetCustomTreeNode() {
			return CustomNode;
		}
	}
}

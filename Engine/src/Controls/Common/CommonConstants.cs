namespace Engine.Controls.Common
{
	/// <summary>
	/// Имена, общие для контейнеров тулбаров и главного окна программ.
	/// </summary>
	public static class CommonConstants
	{
		/// <summary>Имя (Name) главного окна программы.</summary>
		public const string MAIN_WINDOW_FORM = "MainForm";

		/// <summary>Элемент настроек с тулбарами контейнера.</summary>
		public const string TOOLSTRIP_PANEL = "ToolStripPanel";

		/// <summary>
		/// Names of the top, bottom, left and right toolbar panels of a container, one constant per
		/// side.
		/// </summary>
		public const string TOP_TOOLBAR_PANEL_NAME = "TopToolStripPanel";
		public const string BOTTOM_TOOLBAR_PANEL_NAME = "BottomToolStripPanel";
		public const string LEFT_TOOLBAR_PANEL_NAME = "LeftToolStripPanel";
		public const string RIGHT_TOOLBAR_PANEL_NAME = "RightToolStripPanel";
	}
}

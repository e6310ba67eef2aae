using System;
using System.ComponentModel;
using System.Windows.Forms;

using Telvanor.Configuration;
using Telvanor.GUI.Management.Controls.TreeStates;

using Engine;

using Localization;

namespace Telvanor.GUI.Management.Forms
{
	/// <summary>
	/// Карточка элемента управления (раздела, группы, группы реле): дерево его состояний
	/// (TreeInfo), обновление по кнопке и автоматически, индикатор загрузки.
	/// </summary>
	public class ManagmentItemCard : BaseManagmentItemCard
	{
		#region Fields
		private IContainer components;

		private Button closeBtn;
		private CheckBox autoRefresh;
		private TreeInfo mainTree;
		private Button actualization;
		private ProgressBar actualizationProgress;
		#endregion Fields

		#region ctor
		public ManagmentItemCard()
		{
			InitializeComponent();
			// Setting Checked here can raise OnCheckedChanged, which does nothing while
			// showAutoUpdate is false.
			autoRefresh.Checked = ((BaseConfiguration)Telvanor.Configuration.Configuration.Instance).GetBoolParameter("CardTreeInfoAutoRefresh", false);
		}
		#endregion ctor

		/// <summary>
		/// Localized captions replace the designer texts once the control is created.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			closeBtn.Text = LocString.KeyToString("CloseCurrentItem");
			autoRefresh.Text = LocString.KeyToString("AutoRefreshShortAddress");
			Text = LocString.KeyToString("ManagmentItemCard");
			actualization.Text = LocString.KeyToString("ActualizationAddress");
		}

		/// <summary>
		/// Pauses or resumes the state tree and stores the choice as a user parameter, which the
		/// constructor reads back.
		/// </summary>
		private void OnCheckedChanged(object sender, EventArgs e)
		{
			if (!showAutoUpdate) return;

			if (autoRefresh.Checked) mainTree.Resume();
			else mainTree.Pause();

			((BaseConfiguration)Telvanor.Configuration.Configuration.Instance).SetUserParameter("CardTreeInfoAutoRefresh", autoRefresh.Checked);
		}

		/// <summary>
		/// Loading runs only for a known segment that is started and has no connection error;
		/// otherwise the click does nothing.
		/// </summary>
		private void OnActualizeClick(object sender, EventArgs e)
		{
			var curSegmentState = ApplicationManager.Instance.GetListenerManager().GetSegmentState(segmnetGuid);
			if (curSegmentState == null) return;
			if (!curSegmentState.IsStarted || curSegmentState.ConnectionError) return;
			mainTree.Touch(true);
		}

		#region BaseManagmentItemCard
		protected override TreeInfo GetTreeInfo()
		{
			return mainTree;
		}

		protected override ProgressBar GetLoaderProgressBar()
		{
			return actualizationProgress;
		}

		protected override CheckBox GetLoaderCheckBox()
		{
			return autoRefresh;
		}

		protected override Button GetLoaderButton()
		{
			return actualization;
		}
		#endregion BaseManagmentItemCard

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			closeBtn = new Button();
			autoRefresh = new CheckBox();
			actualization = new Button();
			actualizationProgress = new ProgressBar();
			mainTree = new TreeInfo();
			SuspendLayout();
			// 
			// closeBtn
			// 
			closeBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			closeBtn.DialogResult = DialogResult.Cancel;
			closeBtn.Location = new System.Drawing.Point(421, 362);
			closeBtn.Name = "closeBtn";
			closeBtn.Size = new System.Drawing.Size(75, 23);
			closeBtn.TabIndex = 1;
			closeBtn.Text = "Закрыть";
			closeBtn.UseVisualStyleBackColor = true;
			// 
			// autoRefresh
			// 
			autoRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			autoRefresh.AutoSize = true;
			autoRefresh.Location = new System.Drawing.Point(104, 366);
			autoRefresh.Name = "autoRefresh";
			autoRefresh.Size = new System.Drawing.Size(104, 17);
			autoRefresh.TabIndex = 2;
			autoRefresh.Text = "Автоматически";
			autoRefresh.UseVisualStyleBackColor = true;
			autoRefresh.CheckedChanged += OnCheckedChanged;
			// 
			// actualization
			// 
			actualization.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			actualization.Location = new System.Drawing.Point(12, 362);
			actualization.Name = "actualization";
			actualization.Size = new System.Drawing.Size(86, 23);
			actualization.TabIndex = 1;
			actualization.Text = "Загрузить";
			actualization.UseVisualStyleBackColor = true;
			actualization.Click += OnActualizeClick;
			// 
			// actualizationProgress
			// 
			actualizationProgress.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			actualizationProgress.Location = new System.Drawing.Point(214, 366);
			actualizationProgress.Name = "actualizationProgress";
			actualizationProgress.Size = new System.Drawing.Size(136, 17);
			actualizationProgress.TabIndex = 3;
			// 
			// mainTree
			// 
			mainTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			mainTree.Location = new System.Drawing.Point(12, 12);
			mainTree.Name = "mainTree";
			mainTree.Size = new System.Drawing.Size(484, 344);
			mainTree.TabIndex = 0;
			// 
			// ManagmentItemCard
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = closeBtn;
			ClientSize = new System.Drawing.Size(508, 397);
			Controls.Add(actualizationProgress);
			Controls.Add(actualization);
			Controls.Add(closeBtn);
			Controls.Add(autoRefresh);
			Controls.Add(mainTree);
			Name = "ManagmentItemCard";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "ManagmentItemCard";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}

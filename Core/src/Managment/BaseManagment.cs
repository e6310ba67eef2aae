/*
 * Abstract base for managed items. It joins the condition tracking inherited from
 * BaseManagmentState with descriptive data such as number, folder, caption, session id, tooltips
 * and description. Subclasses must supply the status object, initial and break states, tooltip
 * building, auto-update display, state vector type and event flags type. By default the disabled
 * color is gray, and automatic check and guard delay are both off.
 */
using System;
using System.Collections.Generic;

namespace Core.Managment
{
	using System.Drawing;

	using Core.Controls;

	public abstract partial class BaseManagment : BaseManagmentState
	{
		/// <summary>
		/// Virtual auto-property that starts as false until it is set or overridden.
		/// </summary>
		public virtual bool IsOnline { get; set; }

		public abstract object GetStatusObject();
		public abstract void InitialState(object o);
		public abstract void InitialBreakState(object o);
		public abstract System.Collections.Generic.List<Core.Controls.ToolTip> ProcessToolTip();
		public virtual Color DisableColor() { return Color.Gray; }
		public virtual bool IsAutomaticCheck() { return false; }
		public virtual bool IsGuardDelayEnabled() { return false; }
		public abstract bool IsShowAutoUpdate();
		public abstract Type StateVectorType();
		public abstract EventFlagsType GetEventFlagsType();

		[Obsolete]
		public Action Change;

		public BaseCustomInfo Info
		{
			get { return info; }
			set { info = value; }
		}

		public int Number
		{
			get { return number; }
			set { number = value; }
		}

		public string Folder
		{
			get { return folder; }
			set { folder = value; }
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}

		public System.Guid SessionID
		{
			get { return sessionID; }
			set { sessionID = value; }
		}

		/// <summary>
		/// Holds a list that callers assign; it is separate from the list that ProcessToolTip
		/// builds and returns.
		/// </summary>
		public System.Collections.Generic.List<Core.Controls.ToolTip> ToolTip
		{
			get { return toolTip; }
			set { toolTip = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

    private int number;
    private string folder;
    private string caption;
    private System.Guid sessionID;
    private List<ToolTip> toolTip;
    private string description;
	}
}

/*
 * Wraps one shared log4net logger named "Log" behind a per-instance Enabled switch. Each method
 * checks Enabled first and, if it is off, returns before anything is written. When logging goes
 * ahead, AddLoggerPosition stores the caller's file, method and line in log4net's MDC, and the
 * text is then passed to the log4net call for the chosen level. Configure has to run before
 * logging so that the XML configuration and the LogFileName property are in place. GetLogFileName
 * reads the log file path back from the root appender. Some Error overloads also return the
 * formatted text or show an error message box.
 */
using System;
using System.Runtime.CompilerServices;

namespace Core.Logger
{
	using System.Windows.Forms;
	using log4net;
	using log4net.Config;

	public class Logger
	{
		/// <summary>
		/// The field is static, so every Logger instance writes through this same log4net logger.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger("Log");
		/// <summary>
		/// Starts as false, so nothing is written until a caller sets Enabled to true.
		/// </summary>
		private bool enabled = false;

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}

		public void Log(string text)
		{
			if (!Enabled)
				return;

			// The position has to be set before the log call, so the MDC values describe this
			// call's caller when log4net renders the entry.
			AddLoggerPosition();

			log.Info(text);
		}

		public void Log(string text, ErrorLevel level)
		{
			if (!Enabled)
				return;

			AddLoggerPosition();

			// A level outside these five cases writes nothing, but the MDC position has already
			// been updated.
			switch (level)
			{
				case ErrorLevel.Info:
					log.Info(text);
					break;
				case ErrorLevel.Warning:
					log.Warn(text);
					break;
				case ErrorLevel.Error:
					log.Error(text);
					break;
				case ErrorLevel.Debug:
					log.Debug(text);
					break;
				case ErrorLevel.Fatal:
					log.Fatal(text);
					break;
			}
		}

		public void Log(string text, ErrorLevel level, params object[] values)
		{
			if (!Enabled)
				return;

			AddLoggerPosition();

			// Here text is a composite format string that the *Format methods fill from values;
			// levels map to log4net methods the same way as in the overload above.
			switch (level)
			{
				case ErrorLevel.Info:
					log.InfoFormat(text, values);
					break;
				case ErrorLevel.Warning:
					log.WarnFormat(text, values);
					break;
				case ErrorLevel.Error:
					log.ErrorFormat(text, values);
					break;
				case ErrorLevel.Debug:
					log.DebugFormat(text, values);
					break;
				case ErrorLevel.Fatal:
					log.FatalFormat(text, values);
					break;
			}
		}

		public void Info(string text)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.Info(text);
		}

		public void Info(string text, params object[] values)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.InfoFormat(text, values);
		}

		public void Warning(string text)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.Warn(text);
		}

		public void Warning(string text, Exception e)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();

			log.Warn(text, e);
		}

		public void Warning(string text, params object[] values)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.WarnFormat(text, values);
		}

		public void Error(string text, Exception e)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.Error(text, e);
		}

		/// <summary>
		/// Returns the formatted message even when logging is disabled, so callers can reuse it.
		/// For example, Error("Port {0}", 5) returns "Port 5". String.Format throws FormatException
		/// if the text refers to more placeholders than values supplies.
		/// </summary>
		public string Error(string text, params object[] values)
		{
			if (!Enabled)
				return String.Format(text, values);
			
			AddLoggerPosition();
			
			log.ErrorFormat(text, values);

			return String.Format(text, values);
		}

		/// <summary>
		/// When logging is disabled the method returns before the message box, so showBox has no
		/// effect then.
		/// </summary>
		public void Error(string text, Exception e, bool showBox)
		{
			if (!Enabled)
				return;

			AddLoggerPosition();

			log.Error(text, e);

			if (showBox)
				MessageBox.Show(text, Localization.LocString.KeyToString("@+4090"), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// When disabled, no box is shown but the formatted text is still returned. The box title
		/// is the localized string for key "@+4090".
		/// </summary>
		public string Error(string text, bool showBox, params object[] values)
		{
			if (!Enabled)
				return String.Format(text, values);

			AddLoggerPosition();

			log.ErrorFormat(text, values);

			if (showBox)
				MessageBox.Show(String.Format(text, values), Localization.LocString.KeyToString("@+4090"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			
			return String.Format(text, values);
		}

		public void Debug(string text)
		{
			bool enabled = Enabled;

			if (!enabled)
				return;
		}

		public void Debug(string text, params object[] values)
		{
			bool enabled = Enabled;

			if (!enabled)
				return;
		}

		public void Fatal(string text)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.Fatal(text);
		}

		public void Fatal(string text, Exception e)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.Fatal(text, e);
		}

		public void Fatal(string text, params object[] values)
		{
			if (!Enabled)
				return;
			
			AddLoggerPosition();
			
			log.FatalFormat(text, values);
		}

		/// <summary>
		/// Skipping two frames drops this method and the public logging method, so frame 0 is the
		/// code that called the logger. File name and line come from debug symbols; without them
		/// GetFileName returns null and the line is 0. If FrameCount is 0, the MDC keeps the values
		/// from an earlier call on this thread.
		/// </summary>
		private static void AddLoggerPosition()
		{
			int line = 0;
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(2, true);
			if (stackTrace.FrameCount > 0)
			{
				System.Diagnostics.StackFrame frame = stackTrace.GetFrame(0);
				log4net.MDC.Set("File", frame.GetFileName());
				log4net.MDC.Set("Method", frame.GetMethod().Name);
				line = frame.GetFileLineNumber();
				log4net.MDC.Set("Line", line.ToString());
			}
		}

		/// <summary>
		/// The property is set before XmlConfigurator.Configure() reads the application's config
		/// file, so appenders that reference LogFileName see appDataDir when they are created.
		/// </summary>
		public static void Configure(string appDataDir)
		{
			log4net.GlobalContext.Properties["LogFileName"] = appDataDir;
			log4net.Config.XmlConfigurator.Configure();
			return;
		}

		/// <summary>
		/// Expects Configure to have run and the root logger's first appender to be a FileAppender.
		/// The cast throws InvalidCastException otherwise, and indexing fails if the root has no
		/// appenders.
		/// </summary>
		public static string GetLogFileName()
		{
			log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
			log4net.Appender.FileAppender fileAppender = (log4net.Appender.FileAppender)h.Root.Appenders[0];
			return fileAppender.File;
		}
	}
}

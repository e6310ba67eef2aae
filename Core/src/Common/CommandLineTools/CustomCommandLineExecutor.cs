/*
 * Feeds command-line arguments to parsers that a derived CreateParsers registers. Each parser gets
 * BeforeSetArguments, then every argument in order, then AfterSetArguments. An exception from
 * AfterSetArguments is logged, sets Result to 1 and does not stop the remaining parsers. Stop
 * requests from all parsers are OR-ed together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Core.Logger;
using log4net;

namespace Core.Common.CommandLineTools
{
	public abstract class CustomCommandLineExecutor
	{
		#region private fields

		private readonly List<ICommandLineParser> parsers = new List<ICommandLineParser>();

		#endregion

		#region public methods

		public int Result
		{
			get { return result; }
			private set { result = value; }
		}

		protected void RegisterParser(ICommandLineParser parser)
		{
			parsers.Add(parser);
		}

		public void ExecuteParams(string[] args, out bool needStopProgramm)
		{
			// The parser list is never cleared, so every call adds to the parsers registered
			// earlier.
			CreateParsers();
			needStopProgramm = false;
			foreach (ICommandLineParser parser in parsers)
			{
				parser.BeforeSetArguments();
				foreach (string arg in args)
				{
					parser.SetArgument(arg);
				}
				try
				{
					parser.AfterSetArguments();
				}
				catch (Exception ex)
				{
					// Result is never reset, so one failing parser leaves it at 1.
					Result = 1;
					LoggerSingleton.Instance.Logger.Error("AFTER SET ARGUMENT ERR", ex);
				}
				needStopProgramm |= parser.StopRequired();
			}
		}

		#endregion

		#region protected methods

		protected abstract void CreateParsers();

		#endregion

		#region private fields

		int result;

		#endregion

		#region constructor/destructor

		protected CustomCommandLineExecutor()
		{

		}

		#endregion
	}
}

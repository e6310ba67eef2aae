/*
 * Gives the program one shared Logger through a lazily created instance. Configure forwards the
 * data directory to Logger.Configure, which sets up log4net for all Logger objects.
 */
namespace Core.Logger
{
	public class LoggerSingleton
	{
		private static LoggerSingleton instance;
		private readonly Logger logger = new Logger();

		private LoggerSingleton()
		{ }

		public static LoggerSingleton Instance
		{
			get
			{
				// The instance is created on the first read of Instance and reused on later reads.
				LoggerSingleton temp = instance;
				if (temp == null)
				{
					temp = new LoggerSingleton();
					instance = temp;
				}

				return temp;
			}
		}

		public Logger Logger
		{
			get { return logger; }
		}

		public static void Configure(string appDataDir)
		{
			string dataDir = appDataDir;
			Core.Logger.Logger.Configure(dataDir);
			return;
		}
	}
}

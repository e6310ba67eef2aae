/*
 * Process-wide static holder: Configuration is null until SetConfiguration is first called, and
 * each call replaces it.
 */
using System.Diagnostics.CodeAnalysis;

namespace Core.Common
{
	/// <summary>
	/// Конфигурация клиента
	/// </summary>
	public static class ConfigurationHolder
	{
		static IConfiguration configuration;

		public static void SetConfiguration(IConfiguration config)
		{
			configuration = config;
		}

		public static IConfiguration Configuration
		{
			get { return configuration; }
		}
	}
}

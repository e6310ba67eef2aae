using Core;

namespace Engine
{
    /// <summary>
    /// Проверяльщик изменений конфигурации приложения: помнит, что конфигурация изменена,
    /// и сохраняет ее в последний открытый файл проекта.
    /// </summary>
    public class ConfigurationCheker : BaseConfigurationChecker
    {
        public static ConfigurationCheker CreateNewInst()
        {
            return new ConfigurationCheker();
        }

        /// <summary>Сохранить измененную конфигурацию в файл, из которого она открыта.</summary>
        public void Save()
        {
            DataController dc = ApplicationManager.Instance.GetDataController();
            // Nothing is written unless the configuration was touched and a project file name
            // exists.
            if (!IsTouched || dc == null || string.IsNullOrEmpty(dc.LastOpenedFileName))
                return;
            dc.SaveProject(dc.LastOpenedFileName, ApplicationManager.Instance.ManagmentInfo);
            // The flag is cleared only after SaveProject returns, so a throwing save leaves it
            // set.
            IsTouched = false;
        }
    }
}

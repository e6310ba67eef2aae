namespace Core
{
    /// <summary>
    /// Отмечает, что конфигурация изменена после последнего сохранения.
    /// </summary>
    public class BaseConfigurationChecker
    {
        private static BaseConfigurationChecker instance = new BaseConfigurationChecker();

        public static BaseConfigurationChecker GetInstance()
        {
            return instance;
        }

        /// <summary>Заменить текущий экземпляр (например, проверяльщиком приложения).</summary>
        public static BaseConfigurationChecker ReinitializeChecker(BaseConfigurationChecker checker)
        {
            // Replaces the shared instance for every later GetInstance call. The replaced instance
            // keeps its own IsTouched.
            instance = checker;
            return instance;
        }

        /// <summary>Конфигурация изменена.</summary>
        public bool IsTouched { get; protected set; }

        public virtual void Touch()
        {
            // Nothing here resets IsTouched; only a derived class can, through the protected
            // setter.
            IsTouched = true;
        }
    }
}

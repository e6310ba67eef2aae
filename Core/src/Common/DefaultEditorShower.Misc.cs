namespace Core.Common
{
    /// <summary>Отображает дефолтный эдитор для свойства пользовательской информации (поля).</summary>
    public sealed partial class DefaultEditorShower
    {
        /// <summary>Пользовательская информация, свойство которой редактируется.</summary>
        private readonly BaseCustomInfo info;
    }
}

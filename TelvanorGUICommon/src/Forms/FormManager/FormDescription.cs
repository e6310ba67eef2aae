using System;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    /// <summary>
    /// Класс отвечает за структуру описания формы.
    /// </summary>
    public class FormDescription
    {
        /// <summary>
		/// Идентификатор формы
        /// </summary>
		private readonly Guid _guidForm;

        /// <summary>
        /// Форма, ассоциированная с данной структурой.
        /// </summary>
		private readonly RegisteredForm _form;


        /// <summary>
        /// Конструктор структуры описания.
        /// </summary>
        /// <param name="form">Форма, ассоциированная с данной структурой.</param>
		public FormDescription(RegisteredForm form)
        {
            // A null form throws here, on the GetFormID call.
            _form = form;
            // Key returns this identifier captured at construction and is not re-read from the
            // form.
            _guidForm = form.GetFormID();
        }

        /// <summary>
        /// Возвращает ассоциированную с структурой форму.
        /// </summary>
        /// <returns>Ассоциированная с структурой форма.</returns>
        public RegisteredForm GetForm()
        {
            return _form;
        }

        /// <summary>
        /// Возвращает признак видимости формы.
        /// </summary>
        public bool Visible
        {
            // Visibility is not cached; it is read from the form on every access.
            get { return !_form.IsHidden; }
        }


        /// <summary>
		/// Идентификатор формы.
		/// </summary>
        public Guid Key
        {
            get { return _guidForm; }
        }
    }
}

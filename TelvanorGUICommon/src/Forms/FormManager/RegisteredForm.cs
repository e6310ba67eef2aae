using System;
using WeifenLuo.WinFormsUI.Docking;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    /// <summary>
    /// Форма, которой управляет FormManager: пристыковывается к главной панели,
    /// сохраняется в раскладке под своим идентификатором (GetFormID) и восстанавливается из неё.
    /// </summary>
    public abstract class RegisteredForm : DockContent
    {
        /// <summary>
        /// Forms appear in the window menu unless this is turned off.
        /// </summary>
        private bool _showInMenu = true;

        protected RegisteredForm()
        {
            // форма живёт всё время работы программы: закрытие только скрывает её,
            // FormManager снова покажет её при смене раскладки
            HideOnClose = true;
        }

        /// <summary>Вызывается после показа формы менеджером</summary>
        public OnShow OnShow;

        /// <summary>Вызывается перед скрытием формы при смене раскладки</summary>
        public OnShow OnHide;

        /// <summary>Параметры, с которыми форму показали (FormManager.ShowForm(id, parameters))</summary>
        public object[] Parameters { get; set; }

        /// <summary>Показывать ли форму в меню окон</summary>
        public bool ShowInMenu
        {
            get { return _showInMenu; }
            set { _showInMenu = value; }
        }

        /// <summary>Идентификатор формы: под ним форма хранится в раскладке</summary>
        public abstract Guid GetFormID();

        /// <summary>Менеджер форм принял форму</summary>
        public virtual void RegisterForm(FormManager fManager)
        {
        }

        /// <summary>Форма ещё не настроена для раскладки (раскладку надо сбросить к исходной)</summary>
        public virtual bool IsNewForm(FormLayout layout)
        {
            // FormManager consults this only for RegisteredCheckNewForm; returning false there
            // resets the layout to defaults.
            return false;
        }

        /// <summary>Раскладку сбросили к исходной</summary>
        public virtual void AfterSetDefaultLayout(FormLayout layout)
        {
        }

        /// <summary>
        /// The stored layout keeps this id, and FormManager looks forms up by it, so GetFormID must
        /// match the guid the type is registered under.
        /// </summary>
        protected override string GetPersistString()
        {
            return GetFormID().ToString();
        }
    }
}

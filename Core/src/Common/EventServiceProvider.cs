using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Core.Common
{
    /// <summary>Поставщик сервисов для UITypeEditor, вызванного вне PropertyGrid: 
    ///             показывает модальные формы эдитора и выпадающие элементы в отдельном окне.</summary>
    public class EventServiceProvider : IServiceProvider, IWindowsFormsEditorService
    {
        /// <summary>Окно, в котором показан выпадающий элемент эдитора.</summary>
        private System.Windows.Forms.Form dropDownForm;

        /// <summary>Возвращает сервис отображения эдитора.</summary>
        /// <param name="serviceType">Тип сервиса.</param>
        /// <returns>Сервис или null.</returns>
        public object GetService(Type serviceType)
        {
            // Only the editor service is provided; editors that ask for any other service get
            // null.
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }
            return null;
        }

        /// <summary>Закрывает выпадающий элемент эдитора.</summary>
        public void CloseDropDown()
        {
            if (this.dropDownForm != null)
            {
                this.dropDownForm.Close();
            }
        }

        /// <summary>Показывает выпадающий элемент эдитора в модальном окне у курсора, 
        ///             возвращает управление после его закрытия.</summary>
        /// <param name="control">Выпадающий элемент.</param>
        public void DropDownControl(Control control)
        {
            if (control == null)
            {
                // A null control shows nothing and returns at once.
                return;
            }

            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.Manual;
                form.Location = Cursor.Position;
                form.ClientSize = control.Size;
                // KeyPreview lets Escape and Enter close the window even while the hosted control
                // has focus.
                form.KeyPreview = true;
                form.KeyDown += delegate(object sender, KeyEventArgs e)
                    {
                        if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter)
                        {
                            form.Close();
                        }
                    };
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                // Stored so that a CloseDropDown call from the editor closes this window and ends
                // ShowDialog.
                this.dropDownForm = form;
                try
                {
                    form.ShowDialog();
                }
                finally
                {
                    // The control is detached before the using block disposes the form, so the
                    // editor's control survives. Clearing the field makes later CloseDropDown
                    // calls do nothing.
                    form.Controls.Remove(control);
                    this.dropDownForm = null;
                }
            }
        }

        /// <summary>Показывает форму эдитора модально.</summary>
        /// <param name="dialog">Форма эдитора.</param>
        /// <returns>Результат диалога.</returns>
        public DialogResult ShowDialog(System.Windows.Forms.Form dialog)
        {
            if (dialog == null)
            {
                // A null dialog is not shown and reports None.
                return DialogResult.None;
            }
            return dialog.ShowDialog();
        }
    }
}

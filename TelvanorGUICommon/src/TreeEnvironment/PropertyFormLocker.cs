using System;
using System.Windows.Forms;

namespace Telvanor.GUI.Common.TreeEnvironment
{
    /// <summary>
    /// Блокирует форму на время длительной операции над деревом (перетаскивание):
    /// раскладка формы приостановлена, курсор - ожидание. Dispose снимает блокировку.
    /// </summary>
    public sealed class PropertyFormLocker : IDisposable
    {
        private readonly Control _control;
        private readonly bool _waitCursor;
        private bool _disposed;

        public PropertyFormLocker(Control control)
        {
            _control = control;
            // The previous cursor flag is kept, so a nested locker restores the outer state
            // instead of false.
            _waitCursor = control.UseWaitCursor;
            control.UseWaitCursor = true;
            control.SuspendLayout();
        }

        public void Dispose()
        {
            // A repeated Dispose does nothing, so ResumeLayout is called once for the one
            // SuspendLayout.
            if (_disposed)
                return;
            _disposed = true;
            _control.ResumeLayout(true);
            _control.UseWaitCursor = _waitCursor;
        }
    }
}

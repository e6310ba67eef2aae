using System;
using System.Windows.Forms;
using System.Diagnostics;
using Core.Logger;

namespace Core
{
    /// <summary>
    /// Класс от MessageBox, только когда сервер не joinsession ищет дескриптор сообщения
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Counts as a service only when the session is not interactive. On Win32NT that alone is
        /// enough; elsewhere the first open form must also be unusable (none open, owned by another
        /// thread, or hidden).
        /// </summary>
        public static bool IsService(uint pID)
        {
            // Mono всегда отвечает UserInteractive == false: там окно показывает поток, которому принадлежит главное окно программы
            return !Environment.UserInteractive && (Environment.OSVersion.Platform == PlatformID.Win32NT ||
                Application.OpenForms.Count == 0 || Application.OpenForms[0].InvokeRequired || !Application.OpenForms[0].Visible);
        }
        /// <summary>
        /// Отображает диалоговое окно с указанным текстом.
        /// </summary>
        /// <param name="text">Текст, который необходимо вывести.</param>
        public static DialogResult Show(string text)
        {
            // In service mode no window is shown. The text is logged at error level and OK is
            // returned as if the user had confirmed.
            if (IsService((uint)Process.GetCurrentProcess().Id))
            {
                var res = LoggerSingleton.Instance.Logger.Error(string.Format("Информационное окно. Открытие окна {0}", text));
                return DialogResult.OK;
            }
            else
            {
                return System.Windows.Forms.MessageBox.Show(text);
            }
        }

        /// <summary>
        /// Отображает диалоговое окно с указанным текстом и заголовком.
        /// </summary>
        /// <param name="text">Текст, который необходимо вывести.</param>
        /// <param name="caption">Заголовок, который необходимо вывести.</param>
        public static DialogResult Show(string text, string caption)
        {
            // Same rule as the one-argument overload; the caption does not reach the log.
            if (IsService((uint)Process.GetCurrentProcess().Id))
            {
                var res = LoggerSingleton.Instance.Logger.Error(string.Format("Информационное окно. Открытие окна {0}", text));
                return DialogResult.OK;
            }
            else
            {
                return System.Windows.Forms.MessageBox.Show(text, caption);
            }
        }

        /// <summary>
        /// Отображает окно с указанным текстом, заголовком и кнопками.
        /// </summary>
        /// <param name="text">Текст, который необходимо вывести.</param>
        /// <param name="caption">Заголовок, который необходимо вывести.</param>
        /// <param name="buttons">Одно из значений <see cref="T:System.Windows.Forms.MessageBoxButtons"/>, определяющих, какие кнопки отображаются в окне.</param>
        /// <returns>
        /// Одно из значений <see cref="T:System.Windows.Forms.DialogResult"/> .
        /// </returns>
        /// <exception cref="T:System.ArgumentException">Параметр <paramref name="buttons"/> не является членом <see cref="T:System.Windows.Forms.MessageBoxButtons"/>.</exception>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            if (IsService((uint)Process.GetCurrentProcess().Id))
            {
                // With no user present, only an OK box can be answered, so only OK is answered
                // automatically.
                switch (buttons)
                {
                    case MessageBoxButtons.OK:
                        {
                            var res = LoggerSingleton.Instance.Logger.Error(string.Format("Информационное окно. Открытие окна {0}", text));
                            return DialogResult.OK;
                        }
                    // Any other button set needs a real choice. The text is logged and an
                    // ApplicationException carrying the logger's return value is thrown, so
                    // service-mode callers must expect it.
                    default:
                        var res2 = LoggerSingleton.Instance.Logger.Error(string.Format("Информационное окно. Открытие окна {0}", text));
                        throw new ApplicationException(res2);

                }
            }
            else
            {
                return System.Windows.Forms.MessageBox.Show(text, caption, buttons);
            }
        }

        /// <summary>
        /// Отображает окно с указанным текстом, заголовком, кнопками и значком.
        /// </summary>
        /// <param name="text">Текст, который необходимо вывести.</param>
        /// <param name="caption">Заголовок, который необходимо вывести.</param>
        /// <param name="buttons">Одно из значений <see cref="T:System.Windows.Forms.MessageBoxButtons"/>, определяющих, какие кнопки отображаются в окне.</param>
        /// <param name="icon">Одно из значений <see cref="T:System.Windows.Forms.MessageBoxIcon"/>, определяющих, какой значок отображать в окне.</param>
        /// <returns>
        /// Одно из значений <see cref="T:System.Windows.Forms.DialogResult"/> .
        /// </returns>
        /// <exception cref="T:System.ArgumentException">Параметр <paramref name="buttons"/> не является членом <see cref="T:System.Windows.Forms.MessageBoxButtons"/>. -или-Параметр <paramref name="icon"/> не является членом <see cref="T:System.Windows.Forms.MessageBoxIcon"/>.</exception>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (IsService((uint)Process.GetCurrentProcess().Id))
            {
                // Same rule as the three-argument overload; the icon plays no part in service
                // mode.
                switch (buttons)
                {
                    case MessageBoxButtons.OK:
                        {

                            var res = LoggerSingleton.Instance.Logger.Error(string.Format("Информационное окно. Открытие окна {0}", text));
                            return DialogResult.OK;
                        }
                    default:
                        var res2 = LoggerSingleton.Instance.Logger.Error(string.Format("Информационное окно. Открытие окна {0}", text));
                        throw new ApplicationException(res2);

                }
            }
            else
            {
                return System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
            }
        }

    }
}

#region Imports

using System.Drawing;
using System.Windows.Forms;
using System;

#endregion

namespace Engine.Controls.Menu
{
    public partial class ToolStripNumerator
    {
        #region Constructors

        /// <summary>
        /// onClick may be null. The hosted panel needs its item to run it on Enter and to refresh
        /// its parent when the text changes.
        /// </summary>
        public ToolStripNumerator(string text, Image image, EventHandler onClick)
            : this()
        {
            this.Text = text;
            this.Image = image;
            if (onClick != null)
                this.Click += onClick;

            NumericHostedControl hostedContrl = Control as NumericHostedControl;
            if (hostedContrl != null)
            {
                hostedContrl.Owner = this;
                // ToolStripControlHost под Mono подписывается только на фокус и клавиши самой панели (какой бы
                // элемент ему ни передали), щелчок не передает: щелчок по тексту пункта выполняет пункт здесь
                // (и закрывает его выпадающее меню, которое Mono вместе с родительскими не закрывает)
                if (Type.GetType("Mono.Runtime") != null)
                    hostedContrl.MenuItemText.Click += (sender, e) =>
                    {
                        // A disabled item must not run from its label.
                        if (!Enabled)
                            return;
                        if (Owner != null)
                            Owner.Hide();
                        PerformClick();
                    };
            }
        }

        #endregion

        #region NumericHostedControl Clas

        internal sealed partial class NumericHostedControl
        {
            #region Events

            /// <summary>
            /// Потеря фокуса или нажатие клавиши в поле количества: введенный текст принимается как значение,
            /// по Enter пункт меню выполняется с этим количеством.
            /// </summary>
            private void numericUpDown_LostFocus(object sender, EventArgs e)
            {
                // The same handler serves LostFocus (plain EventArgs) and KeyDown; among keys only
                // Enter goes further.
                KeyEventArgs keyArgs = e as KeyEventArgs;
                if (keyArgs != null && keyArgs.KeyCode != Keys.Enter)
                    return;

                // чтение Value переносит введенный пользователем текст в значение (в пределах Minimum..Maximum)
                decimal value = numericUpDown.Value;
                // Writing the value back shows what was actually taken, e.g. 25 typed with Maximum
                // 10 leaves 10 in the field.
                numericUpDown.Text = value.ToString();

                if (keyArgs != null)
                {
                    // The Enter is consumed so it is not handled further or typed into the field.
                    keyArgs.Handled = true;
                    keyArgs.SuppressKeyPress = true;
                    // owner is set only by the constructor that takes text; without it Enter only
                    // commits the value.
                    if (owner != null && owner.Enabled)
                        owner.PerformClick();
                }
            }

            #endregion
        }

        /// <summary>
        /// Поле количества. Mono передает клавиши поля в ProcessCmdKey всех пунктов меню с клавишами быстрого вызова, а те
        /// приводят окно верхнего уровня поля (выпадающее меню, не Form) к Form: InvalidCastException закрывает программу.
        /// Клавиши, набранные в поле, сочетаниями меню не обрабатываются.
        /// </summary>
        private sealed class CountUpDown : NumericUpDown
        {
            /// <summary>
            /// Returning false without calling the base also skips NumericUpDown's own command-key
            /// handling.
            /// </summary>
            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                return false;
            }
        }

        #endregion
    }
}

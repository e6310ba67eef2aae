using Core.Commands;
using Core.Programmers;

namespace Core.Managment
{
    /// <summary>
    /// State vector over message bytes. ToColor gives its display color.
    /// </summary>
    public abstract class BaseStateVector : ContainsDataResult
    {
        /// <summary>
        /// Вектор состояния без данных
        /// </summary>
        protected BaseStateVector()
            : base(new byte[0])
        {
        }

        /// <summary>
        /// Вектор состояния из массива байт сообщения
        /// </summary>
        /// <param name="array">Данные вектора состояния</param>
        protected BaseStateVector(byte[] array)
            : base(array)
        {
        }

        public abstract System.Drawing.Color ToColor();
    }
}

using System;

namespace Core.ConfigCreation
{
    /// <summary>
    /// Пока удерживается, конфигурация находится в режиме загрузки (Mode.Loading):
    /// изменения не сбрасывают признак "запрограммировано".
    /// </summary>
    public sealed class ModeHolder : IDisposable
    {
        private bool disposed;

        internal ModeHolder()
        {
        }

        public void Dispose()
        {
            // Dispose is idempotent, so disposing twice cannot release another holder's count.
            if (disposed) return;
            disposed = true;
            ConfigModeSingle.Release();
        }
    }
}

using System;

namespace C1.LiveLinq.Utils
{
    /// <summary>
    /// Disposables made from actions.
    /// </summary>
    internal static class Disposable
    {
        /// <summary>
        /// A disposable that does nothing.
        /// </summary>
        internal static readonly IDisposable Empty = new ActionDisposable(null);

        /// <summary>
        /// A disposable that runs <paramref name="dispose"/> on its first Dispose only.
        /// </summary>
        internal static IDisposable Create(Action dispose)
        {
            return new ActionDisposable(dispose);
        }

        sealed class ActionDisposable : IDisposable
        {
            Action _dispose;

            internal ActionDisposable(Action dispose)
            {
                _dispose = dispose;
            }

            public void Dispose()
            {
                var dispose = _dispose;
                _dispose = null;
                if (dispose != null)
                    dispose();
            }
        }
    }
}

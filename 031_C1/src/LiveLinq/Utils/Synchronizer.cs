using System;
using System.Windows.Threading;

namespace C1.LiveLinq.Utils
{
    /// <summary>
    /// Runs actions on the thread of the dispatcher it was made on.
    /// </summary>
    internal class Synchronizer
    {
        readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Wraps <paramref name="action"/> so that a call from another thread runs it on this dispatcher's thread and waits.
        /// </summary>
        internal Action MakeSynced(Action action)
        {
            return () =>
            {
                if (_dispatcher.CheckAccess())
                    action();
                else
                    _dispatcher.Invoke(action);
            };
        }
    }
}

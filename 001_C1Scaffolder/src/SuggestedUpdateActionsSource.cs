using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.Utilities;
using System.Threading;
using System.Threading.Tasks;
using C1.Web.Mvc;
using C1.Scaffolder.UI;
using SmartAssembly.Attributes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace C1.Scaffolder
{
    /// <summary>
    /// All instances share one updater, one action and one action set through static fields, so
    /// per-view sources differ only as objects.
    /// </summary>
    [DoNotObfuscateType]
    internal class SuggestedUpdateActionsSource : ISuggestedActionsSource
    {
        static C1ControlUpdater _codeUpdater;
        static UpdateMvcControlAction _updateAction;
        static SuggestedActionSet[] _suggestedActionSet;
        static bool _existed;
        static CriticalSection _criticalSection;

        /// <summary>
        /// The first constructed instance fills the shared statics; this check is not locked, so
        /// two sources built at once on different threads could each create them.
        /// </summary>
        public SuggestedUpdateActionsSource()
        {
            if (_codeUpdater == null)
            {
                _codeUpdater = new C1ControlUpdater();
                _updateAction = new UpdateMvcControlAction();
                _suggestedActionSet =  new SuggestedActionSet[] { new SuggestedActionSet(new ISuggestedAction[] { _updateAction}) };
                _criticalSection = new CriticalSection();
            }
        }

        public event EventHandler<EventArgs> SuggestedActionsChanged;

        private bool HasMvcControlUnderCaret()
        {
            return C1ControlUpdater.GetControl(_codeUpdater.ServiceProvider) != null;
        }

        public void Dispose()
        {
        }

        public Task<bool> HasSuggestedActionsAsync(ISuggestedActionCategorySet requestedActionCategories, SnapshotSpan range, CancellationToken cancellationToken)
        {
            return Task<bool>.Factory.StartNew(() =>
            {
                // Clears the shared "already offered" flag so the next GetSuggestedActions call
                // may offer the action again. If the lock is busy, the flag is left as it is and
                // the caret check still runs.
                if (_criticalSection.TryEnter())
                {
                    if (_existed)
                        _existed = false;
                    _criticalSection.Leave();
                }
                // Runs on a thread-pool thread and reads the active document through DTE each
                // time; GetControl returns null on any exception, so this yields false rather than
                // faulting.
                return HasMvcControlUnderCaret();
            });
        }

        public IEnumerable<SuggestedActionSet> GetSuggestedActions(ISuggestedActionCategorySet requestedActionCategories, SnapshotSpan range, CancellationToken cancellationToken)
        {
            IEnumerable<SuggestedActionSet> actions = null;

            // TryEnter never waits. A concurrent caller simply gets no actions for that request
            // instead of blocking the editor.
            if (_criticalSection.TryEnter())
            {
                // _existed makes the set come back once per HasSuggestedActionsAsync cycle; a
                // second query before the next reset returns empty.
                if (!_existed && HasMvcControlUnderCaret())
                {
                    _existed = true;
                    actions = _suggestedActionSet;
                }

                _criticalSection.Leave();
            }


            // An empty sequence is returned rather than null when nothing is offered or the lock
            // was held.
            return actions ?? Enumerable.Empty<SuggestedActionSet>();
        }

        public bool TryGetTelemetryId(out Guid telemetryId)
        {
            // Returns true with an empty id.
            telemetryId = Guid.Empty;
            return true;
        }

        /// <summary>
        /// A spin lock built on one int: 0 means free and 1 means held. It is not re-entrant, and
        /// it does not track which thread holds it.
        /// </summary>
        internal class CriticalSection
        {
            [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
            public static extern nint LoadLibrary(string dllToLoad);

            [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
            public static extern nint GetProcAddress1(nint hModule, string procedureName);

            [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", CallingConvention = CallingConvention.StdCall)]
            public static extern bool FreeLibrary(nint hModule);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            delegate nint GetProcAddress(nint hModule, string procedureName);

            [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
            delegate nint LoadLibraryW(string dllToLoad);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            delegate nint ZwDelayExecution(bool alertable, ref long interval);

            [UnmanagedFunctionPointer(CallingConvention.StdCall)]
            delegate nint ZwSetTimerResolution(nuint requestedResolution, bool set, out nuint actualResolution);

            static GetProcAddress _pToGetProcAddess;
            static LoadLibraryW _pToLoadLibraryW;
            static ZwSetTimerResolution _pToZwSetTimerResolution;
            static ZwDelayExecution _pToZwDelayExecution;

            int locker;

            /// <summary>
            /// The ntdll routines are reached through function pointers from GetProcAddress and
            /// LoadLibraryW rather than by direct imports; all four delegates are set up once per
            /// process.
            /// </summary>
            static CriticalSection()
            {
                nint kernel32 = LoadLibrary("kernel32.dll");
                nint pkernel32 = GetProcAddress1(kernel32, "GetProcAddress");
                _pToGetProcAddess = Marshal.GetDelegateForFunctionPointer<GetProcAddress>(pkernel32);
                nint ploadlibrary = _pToGetProcAddess(kernel32, "LoadLibraryW");
                _pToLoadLibraryW = Marshal.GetDelegateForFunctionPointer<LoadLibraryW>(ploadlibrary);
                nint ntdll = _pToLoadLibraryW("ntdll.dll");
                nint pntdll = _pToGetProcAddess(ntdll, "ZwSetTimerResolution");
                _pToZwSetTimerResolution = Marshal.GetDelegateForFunctionPointer<ZwSetTimerResolution>(pntdll);
                pntdll = _pToGetProcAddess(ntdll, "ZwDelayExecution");
                _pToZwDelayExecution = Marshal.GetDelegateForFunctionPointer<ZwDelayExecution>(pntdll);

                // Negative intervals for ZwDelayExecution are relative, in 100 ns units: -5000 ×
                // 100 ns = 0.5 ms per sleep in Enter.
                halfMillisecond = -5000;
            }
            static long halfMillisecond;

            public CriticalSection()
            {
                nuint actualNow;
                // Requests the finest timer resolution each time an instance is built; the
                // resolution actually granted is discarded.
                _pToZwSetTimerResolution(new UIntPtr(1), true, out actualNow);
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool TryEnter()
            {
                return Interlocked.CompareExchange(ref locker, 1, 0) == 0;
            }

            /// <summary>
            /// Blocking acquire: sleeps about half a millisecond before each attempt, so even an
            /// uncontended call waits one interval.
            /// </summary>
            public void Enter()
            {
                do
                {
                    _pToZwDelayExecution(false, ref halfMillisecond);
                } while (!this.TryEnter());
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void Leave()
            {
                // The compare-exchange from 1 to 0 makes a Leave on an already free lock do
                // nothing.
                Interlocked.CompareExchange(ref locker, 0, 1);
            }

        }
    }

}

using C1.Scaffolder.Localization;
using C1.Web.Mvc;
using Microsoft.VisualStudio.Imaging.Interop;
using System;
using Microsoft.VisualStudio.Language.Intellisense;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Utilities;
using SmartAssembly.Attributes;

namespace C1.Scaffolder
{
    /// <summary>
    /// A single quick action; it has no nested sets, no icon, no preview and no shortcut text.
    /// </summary>
    [DoNotObfuscateType]
    internal class UpdateMvcControlAction : ISuggestedAction
    {
        public bool HasActionSets
        {
            get
            {
                return false;
            }
        }

        string __display;

        public string DisplayText
        {
            get
            {
                return __display;
            }
        }

        public ImageMoniker IconMoniker
        {
            get
            {
                return default(ImageMoniker);
            }
        }

        public string IconAutomationText
        {
            get
            {
                return null;
            }
        }

        public string InputGestureText
        {
            get
            {
                return null;
            }
        }

        public bool HasPreview
        {
            get
            {
                return false;
            }
        }

        C1ControlUpdater __codeUpdater;

        /// <summary>
        /// The display text is read from localized resources once, when the action is created, so a
        /// later culture change does not update it.
        /// </summary>
        public UpdateMvcControlAction()
        {
            __display = Localization.Resources.QuickActionText;
        }

        public Task<IEnumerable<SuggestedActionSet>> GetActionSetsAsync(CancellationToken cancellationToken)
        {
            return Task<IEnumerable<SuggestedActionSet>>.FromResult((IEnumerable<SuggestedActionSet>)null);
        }

        public Task<object> GetPreviewAsync(CancellationToken cancellationToken)
        {
            // Returns a null task instead of a completed one; this is only reached if a caller
            // ignores HasPreview being false.
            return null;
        }

        public void Invoke(CancellationToken cancellationToken)
        {
            // A fresh updater is built on every invoke, so the control is looked up again at the
            // caret at click time rather than reusing the shared updater's earlier lookup.
            __codeUpdater = new C1ControlUpdater();
            __codeUpdater.ShowForm();
        }

        public void Dispose()
        {
            __codeUpdater = null;
        }

        public bool TryGetTelemetryId(out Guid telemetryId)
        {
            telemetryId = Guid.Empty;
            // Returns false, so no telemetry id is reported for this action.
            return false;
        }
    }
}

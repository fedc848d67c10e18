/*
 * Loads and holds the actions that a PDF object attaches to trigger events. Read opens the
 * holder's AA dictionary, keeps only the event names that GetAllowedEventNames admits, and stores
 * each parsed action under its event name. Subclasses get and replace actions through the
 * protected indexer, which calls OnActionChanged after each real change.
 */
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Parser;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf
{
    /// <summary>
    /// Represents action triggers for different events.
    /// </summary>
    /// <remarks>
    /// For more info see: PDF Reference v1.7, sec. 8.5.2 Trigger Events.
    /// </remarks>
    internal abstract class TriggerEvents
    {
        #region Trigger Events

        /// <summary>
        /// Returning null lets Read accept every key of the AA dictionary; a subclass can return a
        /// set to limit the accepted names.
        /// </summary>
        internal virtual HashSet<string> GetAllowedEventNames()
        {
            return null;
        }

        internal virtual void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
            IPdfDictHolder aa;
            if (pdh.TryGetDict("AA", out aa))
            {
                HashSet<string> aen = GetAllowedEventNames();
                foreach (string propName in aa.Value.Keys)
                {
                    if (aen == null || aen.Contains(propName))
                    {
                        var a = aa.GetObject<ActionBase, ActionBase, IPdfDictHolder>(doc,
                            propName, ActionBase.Parser.Instance);
                        // An entry that does not parse as an action comes back null and is
                        // skipped, so that event stays absent.
                        if (a != null)
                        {
                            _actions.Add(propName, a);
                        }
                    }
                }
            }
        }

        #endregion

        #region implementl

        protected virtual void OnActionChanged(string propName)
        {
        }

        Dictionary<string, ActionBase> _actions = new Dictionary<string, ActionBase>();

        protected ActionBase this[string key]
        {
            get
            {
                if (_actions.TryGetValue(key, out var action))
                {
                    return action;
                }
                return null;
            }
            set
            {
                _actions.TryGetValue(key, out var oldAction);
                // Assigning the stored instance again, or null when nothing is stored, returns
                // here without calling OnActionChanged.
                if ((object)oldAction == (object)value)
                {
                    return;
                }

                // Null removes the entry, so the getter then returns null, the same as for a key
                // that was never set.
                if (value == null)
                {
                    _actions.Remove(key);
                }
                else
                {
                    _actions[key] = value;
                }

                OnActionChanged(key);
            }
        }

        #endregion
    }
}

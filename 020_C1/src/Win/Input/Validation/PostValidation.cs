/*
 * Checks a typed value after entry, either against allowed values, excluded values and intervals
 * or by handing the decision to Validating handlers, depending on Validation. CaseSensitive and
 * ErrorMessage read the holder while their flag in Inherit is set; assigning either clears the
 * flag and the matching Reset method sets it again. SetItemType swaps Values, ValuesExcluded and
 * Intervals to lists of the new type and caches the old ones per type, so switching back brings
 * earlier entries back. Validate is the entry point, and errorInfo.ErrorMessage is only written
 * while empty, so the first message set wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
    using Strings = C1.Win.Input.Localization.Strings;

    [TypeConverter(typeof(GenericInheritConverter))]
    public class PostValidation
    {
        /// <summary>
        /// Used only while the CaseSensitive flag is cleared from Inherit; otherwise the getter
        /// reads the holder.
        /// </summary>
        private bool _caseSensitive;
        /// <summary>
        /// The holder supplies the inherited CaseSensitive and error message, and the CultureInfo
        /// used both to convert values and to compare strings.
        /// </summary>
        private readonly IPostValidationHolder _holder;
        /// <summary>
        /// These caches are filled only by SetItemType outside the init stage, keyed by the type
        /// the lists held before the switch.
        /// </summary>
        private readonly Dictionary<Type, IList> _valuesHash = new Dictionary<Type, IList>();
        private readonly Dictionary<Type, IList> _valuesExcludedHash = new Dictionary<Type, IList>();
        private readonly Dictionary<Type, IList> _intervalsHash = new Dictionary<Type, IList>();
        private string _errorMessage = "";

        internal PostValidation(IPostValidationHolder holder)
        {
            _holder = holder;
            // Starts as a string collection to match the default ItemType, so the two agree before
            // any SetItemType call.
            Intervals = new ValueIntervalCollection(_holder, typeof(string));
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Type ItemType { get; private set; } = typeof(string);

        [C1Description("PostValidation.Validation", "Indicates the validation method.")]
        [DefaultValue(PostValidationType.ValuesAndIntervals)]
        public PostValidationType Validation { get; set; }

        [C1Description("PostValidation.AllowDbNull", "Determines whether it is possible to enter DbNull value in the control.")]
        [DefaultValue(true)]
        public bool AllowDbNull { get; set; } = true;

        [C1Description("PostValidation.CaseSensitive", "Indicates whether string comparisons are case-sensitive; otherwise, False.")]
        public bool CaseSensitive
        {
            get
            {
                // While the flag is set, changes on the holder show through without touching this
                // object.
                if ((Inherit & PostValidationInheritProperties.CaseSensitive) != 0)
                {
                    return _holder.CaseSensitive;
                }
                return _caseSensitive;
            }
            set
            {
                _caseSensitive = value;
                // Any assignment, even one equal to the holder's value, stops inheritance from
                // then on.
                Inherit &= ~PostValidationInheritProperties.CaseSensitive;
            }
        }

        protected bool ShouldSerializeCaseSensitive()
        {
            // Serialized only when not inherited and different from the holder; for example,
            // holder true and own value false is written, own true is not.
            return (Inherit & PostValidationInheritProperties.CaseSensitive) == 0 && _caseSensitive != _holder.CaseSensitive;
        }

        protected void ResetCaseSensitive()
        {
            // Copies the holder value first so the field matches what the getter returns once
            // inheritance is back on.
            _caseSensitive = _holder.CaseSensitive;
            Inherit |= PostValidationInheritProperties.CaseSensitive;
        }

        [C1Description("PostValidation.ErrorMessage", "Error message shown in the standard message box and/or in the exception.")]
        public string ErrorMessage
        {
            get
            {
                if ((Inherit & PostValidationInheritProperties.ErrorMessage) != 0)
                {
                    return _holder.GetErrorMessage();
                }
                return _errorMessage;
            }
            set
            {
                // Null is stored as an empty string, so ShouldSerializeErrorMessage treats null
                // and "" alike.
                _errorMessage = value ?? "";
                Inherit &= ~PostValidationInheritProperties.ErrorMessage;
            }
        }

        protected bool ShouldSerializeErrorMessage()
        {
            return (Inherit & PostValidationInheritProperties.ErrorMessage) == 0 && !string.IsNullOrEmpty(_errorMessage);
        }

        protected void ResetErrorMessage()
        {
            _errorMessage = "";
            Inherit |= PostValidationInheritProperties.ErrorMessage;
        }

        /// <summary>
        /// Bit flags; each set bit makes the matching property read from the holder, and All means
        /// every such property is inherited.
        /// </summary>
        [DefaultValue(PostValidationInheritProperties.All)]
        [Browsable(false)]
        public PostValidationInheritProperties Inherit { get; set; } = PostValidationInheritProperties.All;

        [C1Description("PostValidation.Values", "The collection of predefined values used for matching the input value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(UITypeEditor))]
        public IList Values { get; set; } = new List<string>();

        /// <summary>
        /// An empty list is left out of designer serialization.
        /// </summary>
        protected bool ShouldSerializeValues()
        {
            return Values.Count > 0;
        }

        [C1Description("PostValidation.ValuesExcluded", "The collection of values that are not permitted as input value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(UITypeEditor))]
        public IList ValuesExcluded { get; set; } = new List<string>();

        protected bool ShouldSerializeValuesExcluded()
        {
            return ValuesExcluded.Count > 0;
        }

        [C1Description("PostValidation.Intervals", "Collection of intervals. The input value must belong to one of these intervals.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ValueIntervalCollection Intervals { get; private set; }

        protected bool ShouldSerializeIntervals()
        {
            return Intervals.Count > 0;
        }

        [C1Description("PostValidation.PostValidating", "Occurs when programmatic typed value validating.")]
        public event EventHandler<PostValidationEventArgs> Validating;

        protected virtual void OnValidating(PostValidationEventArgs e)
        {
            Validating?.Invoke(this, e);
        }

        [C1Description("PostValidation.Validated", "Occurs after the typed value has been validated.")]
        public event EventHandler<PostValidationEventArgs> Validated;

        protected virtual void OnValidated(PostValidationEventArgs e)
        {
            Validated?.Invoke(this, e);
        }

        /// <summary>
        /// Moves the three lists to itemType; a call with the current type does nothing. During the
        /// init stage lists loaded from serialized data may already hold typed values, so only
        /// empty lists are replaced and nothing is cached.
        /// </summary>
        internal void SetItemType(Type itemType, bool initStage)
        {
            if (itemType != ItemType)
            {
                if (!initStage)
                {
                    // Saves the current lists under the old ItemType before replacing them, which
                    // is why ItemType itself is updated only at the end.
                    _valuesHash[ItemType] = Values;
                    _valuesExcludedHash[ItemType] = ValuesExcluded;
                    _intervalsHash[ItemType] = Intervals;

                    // A cached list for the new type is reused; otherwise a fresh empty List of
                    // that type is built by reflection, for example List<int> for typeof(int).
                    if (_valuesHash.ContainsKey(itemType))
                        Values = _valuesHash[itemType];
                    else
                        Values = null;
                    if (Values == null)
                    {
                        Type listType = typeof(List<>).MakeGenericType(itemType);
                        Values = (IList)Activator.CreateInstance(listType);
                    }

                    if (_valuesExcludedHash.ContainsKey(itemType))
                        ValuesExcluded = _valuesExcludedHash[itemType];
                    else
                        ValuesExcluded = null;
                    if (ValuesExcluded == null)
                    {
                        Type listType = typeof(List<>).MakeGenericType(itemType);
                        ValuesExcluded = (IList)Activator.CreateInstance(listType);
                    }

                    if (Intervals != null)
                    {
                        // Tries to convert the existing intervals in place; if that throws, the
                        // cached collection for the new type is used, or null when none exists.
                        try
                        {
                            Intervals.SetNewItemType(itemType);
                        }
                        catch
                        {
                            Intervals = _intervalsHash.TryGetValue(itemType, out IList saved) ? saved as ValueIntervalCollection : null;
                        }
                    }
                    else
                    {
                        Intervals = _intervalsHash[itemType] as ValueIntervalCollection;
                    }

                    // Any path that leaves Intervals null ends with a new empty collection for the
                    // new type.
                    if (Intervals == null)
                        Intervals = new ValueIntervalCollection(_holder, itemType);
                }
                else
                {
                    // Existing non-empty lists are kept as they are at this stage, on the premise
                    // that they already hold items of the new type.
                    if (Values.Count == 0)
                    {
                        Type listType = typeof(List<>).MakeGenericType(itemType);
                        Values = (IList)Activator.CreateInstance(listType);
                    }
                    if (ValuesExcluded.Count == 0)
                    {
                        Type listType = typeof(List<>).MakeGenericType(itemType);
                        ValuesExcluded = (IList)Activator.CreateInstance(listType);
                    }
                    // Unlike the non-init path, a failure to convert intervals here is not caught.
                    Intervals.SetNewItemType(itemType);
                }
                ItemType = itemType;
            }
        }

        /// <summary>
        /// Restores the defaults: Values and ValuesExcluded become new string lists, and Intervals
        /// is emptied in place rather than replaced. ItemType and the per-type caches are left
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            Inherit = PostValidationInheritProperties.All;
            AllowDbNull = true;
            Validation = PostValidationType.ValuesAndIntervals;
            Values = new List<string>();
            ValuesExcluded = new List<string>();
            Intervals.Clear();
            _errorMessage = "";
            // With Inherit set back to All, the getter reads the holder anyway; this field only
            // matters once CaseSensitive is assigned again.
            _caseSensitive = false;
        }

        /// <summary>
        /// Runs in a fixed order: a DbNull value passes only if AllowDbNull; the value is converted
        /// to ItemType; a match in ValuesExcluded fails; empty Values and Intervals pass; otherwise
        /// a match in Values or inside any interval passes. An excluded entry therefore wins over
        /// the same entry in Values.
        /// </summary>
        public bool ValidateValuesAndIntervals(object value, ErrorInfo errorInfo)
        {
            if (Utils.Util.IsObjectDbNull(value))
            {
                if (!AllowDbNull && errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
                {
                    errorInfo.ErrorMessage = Strings.MiscStrings.ErrDbNullNotAllowed;
                }
                return AllowDbNull;
            }

            IComparable cv = null;
            string sv = null;
            // For strings, IgnoreCase makes "abc" equal "ABC" when CaseSensitive is false;
            // non-string types ignore this option.
            CompareOptions co = CaseSensitive ? CompareOptions.None : CompareOptions.IgnoreCase;
            CompareInfo ci = null;

            if (ItemType != typeof(string))
            {
                // Without IComparable nothing can be compared, so the value passes only when all
                // three lists are empty.
                if (ItemType.GetInterface("IComparable") == null)
                {
                    // Ovo je degeneriran slucaj kada nam je predan objekt koji ne implementira IComparable
                    // Stetno bi bilo da potrosi svoje vrijeme i prolazi kroz if hierarhiju, trosimo procesorsko vrijeme beskorisno...
                    return Values.Count == 0 && ValuesExcluded.Count == 0 && Intervals.Count == 0;
                }
                try
                {
                    // Converts with the holder's culture. Only FormatException is turned into a
                    // failed result; other exceptions from Convert.ChangeType, such as
                    // InvalidCastException or OverflowException, propagate to the caller.
                    cv = (IComparable)Convert.ChangeType(value, ItemType, _holder.CultureInfo);
                }
                catch (FormatException)
                {
                    if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
                    {
                        errorInfo.ErrorMessage = Strings.MiscStrings.ErrValuesIntervalsError;
                    }
                    return false;
                }
            }
            else
            {
                // String values keep their text and are compared through the culture's
                // CompareInfo, not with ordinal equality.
                sv = value.ToString();
                ci = _holder.CultureInfo.CompareInfo;
            }


            // DbNull entries in the list are skipped rather than compared.
            int count = ValuesExcluded.Count;
            bool found = false;
            object obj;
            if (ItemType != typeof(string))
            {
                for (int i = 0; i < count; i++)
                {
                    obj = ValuesExcluded[i];
                    if (!Utils.Util.IsObjectDbNull(obj) && cv.CompareTo(obj) == 0)
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    obj = ValuesExcluded[i];
                    // Each excluded entry is cast to string, so a list of strings is expected
                    // here.
                    if (!Utils.Util.IsObjectDbNull(obj) && ci.Compare(sv, (string)obj, co) == 0)
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (found)
            {
                if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
                {
                    errorInfo.ErrorMessage = Strings.MiscStrings.ErrForbiddenValue;
                }
                return false;
            }

            count = Values.Count;
            // This is reached only after the excluded check has passed, so a value not in
            // ValuesExcluded is accepted when no positive rules exist.
            if (count == 0 && Intervals.Count == 0)
                return true; // No specified values nor intervals -> everything is allowed...

            if (ItemType != typeof(string))
            {
                for (int i = 0; i < count; i++)
                {
                    obj = Values[i];
                    if (!Utils.Util.IsObjectDbNull(obj) && cv.CompareTo(obj) == 0)
                    {
                        return true; // Found equal -> return True
                    }
                }


                // A value belongs to an interval when it passes every bound in use; a failed bound
                // moves on to the next interval. For example, with Min 1 exclusive and Max 10
                // inclusive, 1 is rejected and 10 is accepted.
                for (int i = 0; i < Intervals.Count; i++)
                {
                    ValueInterval interval = Intervals[i];
                    // An interval with neither bound in use accepts every value that reaches it.
                    if (interval.UseMinValue)
                    {
                        if ((interval.IncludeMin && cv.CompareTo(interval.MinValue) < 0) ||
                            (!interval.IncludeMin && cv.CompareTo(interval.MinValue) <= 0))
                        {
                            continue;
                        }
                    }
                    if (interval.UseMaxValue)
                    {
                        if ((interval.IncludeMax && cv.CompareTo(interval.MaxValue) > 0) ||
                            (!interval.IncludeMax && cv.CompareTo(interval.MaxValue) >= 0))
                        {
                            continue;
                        }
                    }
                    return true; // Is in interval -> return True
                }
            }
            else
            {
                int res;

                for (int i = 0; i < count; i++)
                {
                    obj = Values[i];
                    if (!Utils.Util.IsObjectDbNull(obj) && ci.Compare(sv, (string)obj, co) == 0)
                    {
                        return true; // Found equal -> return True
                    }
                }


                for (int i = 0; i < Intervals.Count; i++)
                {
                    ValueInterval interval = Intervals[i];
                    if (interval.UseMinValue)
                    {
                        // Uses the same culture and case options as the value lists, so with
                        // CaseSensitive false "b" lies in the interval "A" to "C".
                        res = ci.Compare(sv, (string)interval.MinValue, co);
                        if (res < 0 || (!interval.IncludeMin && res == 0))
                        {
                            continue;
                        }
                    }
                    if (interval.UseMaxValue)
                    {
                        res = ci.Compare(sv, (string)interval.MaxValue, co);
                        if (res > 0 || (!interval.IncludeMax && res == 0))
                        {
                            continue;
                        }
                    }
                    return true; // Is in interval -> return True
                }
            }

            // Reached when the value matched no entry of Values and no interval.
            if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
            {
                errorInfo.ErrorMessage = Strings.MiscStrings.ErrValuesIntervalsError;
            }
            return false; // Finally return False as no condition is met 
        }

        /// <summary>
        /// Dispatches on Validation. In the ValuesAndIntervals mode, Validated is raised only on
        /// success; on failure a generic message is set if none is present yet.
        /// </summary>
        public bool Validate(object value, ErrorInfo errorInfo)
        {
            bool succeeded = false;
            switch (Validation)
            {
                case PostValidationType.ValuesAndIntervals:
                    succeeded = ValidateValuesAndIntervals(value, errorInfo);
                    break;
                case PostValidationType.PostValidatingEvent:
                    var e = new PostValidationEventArgs(value, this, errorInfo);
                    // In event mode a disallowed DbNull only presets Succeeded to false;
                    // Validating handlers still run, see that value and can change it.
                    if (value is DBNull)
                    {
                        if (!AllowDbNull)
                        {
                            if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
                            {
                                errorInfo.ErrorMessage = Strings.MiscStrings.ErrDbNullNotAllowed;
                            }
                            e.Succeeded = false;
                        }
                    }
                    // Returns directly, so the shared tail below is skipped; Validated is raised
                    // only when Succeeded is still true after the handlers run.
                    OnValidating(e);
                    if (e.Succeeded)
                    {
                        OnValidated(e);
                    }
                    else if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
                    {
                        errorInfo.ErrorMessage = Strings.MiscStrings.ErrPostValidationError;
                    }
                    return e.Succeeded;
            }

            // Any Validation value not handled by the switch leaves succeeded false and gets the
            // generic error message.
            if (succeeded)
            {
                OnValidated(new PostValidationEventArgs(value, this, errorInfo));
            }
            else if (errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
            {
                errorInfo.ErrorMessage = Strings.MiscStrings.ErrPostValidationError;
            }
            return succeeded;
        }
    }
}

using C1.Win.Input.Validation;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

#nullable disable
namespace C1.Win.Input.Base
{
    /// <summary>
    /// Validating text box contract. Settings are grouped into PreValidation, ParseInfo and
    /// PostValidation, each with before and after events.
    /// </summary>
    internal interface ITextBoxExtended : ITextBox, ITextBoxBase
    {
        /// <summary>
        /// Exposes the inner WinForms TextBox that the control wraps.
        /// </summary>
        TextBox TextBox { get; }

        string Placeholder { get; set; }

        //  Value
        string DataMember { get; set; }

        object DataSource { get; set; }

        Type DataType { get; set; }

        /// <summary>
        /// The new modifier hides the base member, so a call through an ITextBoxBase reference
        /// reaches the base declaration, not this one.
        /// </summary>
        new object Value { get; set; }
        /// <summary>
        /// Gets or sets the <see cref="T:System.Globalization.CultureInfo" /> object representing user-defined culture information.
        /// </summary>
        System.Globalization.CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Causes masked text box to clear only the characters with no matching elements in the input mask.
        /// </summary>
        bool MarkEmpty { get; set; }

        /// <summary>
        /// Specifies whether the control directly processes the 'Esc' key.
        /// </summary>
        bool AcceptsEscape { get; set; }

        /// <summary>
        /// Returns a C1.Win.Input.InitialSelection value that represents the type of the initial selected text of control content.
        /// </summary>
        InitialSelection InitialSelection { get; set; }

        /// <summary>
        /// Gets and sets whether the masked text box is disabled if there is no data.
        /// </summary>
        bool DisableOnNoData { get; set; }

        /// <summary>
        /// Uses System.Windows.Forms.VisualStyles.VerticalAlignment (Top, Center, Bottom), and
        /// VerticalAlignChanged reports changes.
        /// </summary>
        VerticalAlignment VerticalAlign { get; set; }

        ValueChangedBehavior ValueChangedBehavior { get; set; }

        ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }

        bool TrimEnd { get; set; }

        bool TrimStart { get; set; }

        /// <summary>
        /// Decides whether the length limit counts characters or bytes.
        /// </summary>
        LengthUnit MaxLengthUnit { get; set; }

        int MaxLineCount { get; set; }

        /// <summary>
        /// Gets or sets whether the value of the control is dependent from case.
        /// </summary>
        bool CaseSensitive { get; set; }

        /// <summary>
        /// These four are get-only, so configure the returned object instead of assigning a new
        /// one.
        /// </summary>
        PreValidation PreValidation { get; }

        ParseInfo ParseInfo { get; }

        PostValidation PostValidation { get; }

        ErrorInfo ErrorInfo { get; }

        /// <summary>
        /// CustomFormat, NullText, EmptyAsNull and CaseSensitive share their names with
        /// ParseInfoInheritProperties members.
        /// </summary>
        string CustomFormat { get; set; }

        FormatType FormatType { get; set; }

        string NullText { get; set; }

        bool EmptyAsNull { get; set; }

        C1.Framework.C1Icon Icon { get; set; }

        Image Image { get; set; }

        int ImageIndex { get; set; }

        string ImageKey { get; set; }

        ImageList ImageList { get; set; }


        void ValidateText();

        /// <summary>
        /// Returns bool, so callers can tell whether the current text produced a value.
        /// </summary>
        bool UpdateValueWithCurrentText();

        /// <summary>
        /// parsedValue is passed by ref, so the check may replace the value the caller goes on to
        /// use.
        /// </summary>
        bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo);

        event EventHandler VerticalAlignChanged;

        /// <summary>
        /// As with Value, new hides the base event, so a handler attached through ITextBoxBase is
        /// on the base declaration.
        /// </summary>
        new event EventHandler DataTypeChanged;
        /// <summary>
        /// Occurs when the <see cref="P:C1.Win.Input.C1TextBoxExtended.Value" /> property is changed, regardless of whether changes are commited.
        /// </summary>
        new event EventHandler ValueChanged;

        event EventHandler<PreValidationEventArgs> PreValidating;

        event EventHandler<PreValidationEventArgs> PreValidated;

        event EventHandler<PostValidationEventArgs> PostValidating;

        event EventHandler<PostValidationEventArgs> PostValidated;

        event EventHandler<ValidationErrorEventArgs> ValidationError;

        event EventHandler<ParseEventArgs> Parsing;

        event EventHandler<ParseEventArgs> Parsed;
    }
}

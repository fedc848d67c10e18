/*
 * Styles a text box input view. It supplies its own text element to the base, and ApplyStyle
 * copies TextBoxStyles values into the panel, the text area, the icon panel and seven named state
 * styles. GetActualStyle picks one state style from the enabled, focus, hot and read-only flags.
 * UpdateStyle then copies that style's background, fore color and border into the TextBox dynamic
 * style.
 */
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using System.Windows.Forms;

namespace C1.Win.Input.View
{
    internal class TextBoxView : TextBoxViewBase, ITextBoxView
    {
        private InputTextBoxElement _textElement;

        /// <summary>
        /// Keeps the element it creates, because ApplyStyle and GetActualStyle use _textElement
        /// without a null check, so this must run before either of them.
        /// </summary>
        protected override IInputTextElement GetTextElement()
        {
            _textElement = new InputTextBoxElement(this);
            return _textElement;
        }

        public override void ApplyStyle(BaseStyle style)
        {
            base.ApplyStyle(style);

            // The cast requires TextBoxStyles; any other type leaves baseStyle null and its first
            // use throws.
            var baseStyle = style as TextBoxStyles;
            Style.Name = "TextBox";
            Style.Font = baseStyle.Font;
            Style.Border = baseStyle.Border;

            if (_textElement.Style == null)
            {
                _textElement.Style = new Framework.Style { Name = "TextArea" };
            }

            // The text area keeps only the theme's top and bottom margins and padding; left and
            // right are zeroed.
            Thickness thickness = baseStyle.Margins;
            thickness.Right = 0;
            thickness.Left = 0;
            _textElement.Style.Margins = thickness;

            thickness = baseStyle.Padding;
            thickness.Right = 0;
            thickness.Left = 0;
            _textElement.Style.Padding = thickness;

            if (IconPanel.Style == null)
            {
                IconPanel.Style = new Framework.Style { Name = "IconPanel" };
            }

            // The icon panel keeps the theme's left, top and bottom spacing and drops only the
            // right.
            thickness = baseStyle.Margins;
            thickness.Right = 0;
            IconPanel.Style.Margins = thickness;

            thickness = baseStyle.Padding;
            thickness.Right = 0;
            IconPanel.Style.Padding = thickness;

            var def = CreateStyle("Default");
            baseStyle.Default.ApplyToStyle(def);
            def.Border = baseStyle.Border;

            var hot = CreateStyle("Hot");
            baseStyle.Hot.ApplyToStyle(hot);
            hot.Border = baseStyle.Border;

            var focused = CreateStyle("Focused");
            baseStyle.Focused.ApplyToStyle(focused);
            focused.Border = baseStyle.Border;

            var disabled = CreateStyle("Disabled");
            baseStyle.Disabled.ApplyToStyle(disabled);
            disabled.Border = baseStyle.Border;

            var readonlyCs = CreateStyle("Readonly");
            baseStyle.Readonly.ApplyToStyle(readonlyCs);
            readonlyCs.Border = baseStyle.Border;

            // The read-only hover and focus styles reuse the read-only colors but borrow the
            // border color of Hot or Focused, so those two must be built first.
            var hotReadonlyCs = CreateStyle("HotReadonly");
            baseStyle.Readonly.ApplyToStyle(hotReadonlyCs);
            hotReadonlyCs.BorderColor = hot.BorderColor;
            hotReadonlyCs.Border = baseStyle.Border;

            var focusedReadonlyCs = CreateStyle("FocusedReadonly");
            baseStyle.Readonly.ApplyToStyle(focusedReadonlyCs);
            focusedReadonlyCs.BorderColor = focused.BorderColor;
            focusedReadonlyCs.Border = baseStyle.Border;
        }

        /// <summary>
        /// Priority is disabled, then focused, then hot, then plain read-only, else Default; focus
        /// and hot each have a read-only variant. For example, a read-only box under the mouse
        /// without focus gets HotReadonly.
        /// </summary>
        protected override Framework.Style GetActualStyle(string name)
        {
            if (name == "TextBox")
            {
                Framework.Style style = GetStyle("Default");
                if (!IsEnabled)
                {
                    style = GetStyle("Disabled");
                }
                else if (_textElement.TextBox.Focused)
                {
                    style = _textElement.TextBox.ReadOnly ? GetStyle("FocusedReadonly") : GetStyle("Focused");
                }
                else if (IsHot)
                {
                    style = _textElement.TextBox.ReadOnly ? GetStyle("HotReadonly") : GetStyle("Hot");
                }
                else if (_textElement.TextBox.ReadOnly)
                {
                    style = GetStyle("Readonly");
                }

                return style;
            }

            // Only the TextBox name is handled; UpdateStyle calls this only for that name.
            return null;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            if (ds.Name == "TextBox")
            {
                var newStyle = GetActualStyle(ds.Name);

                ds.BackBrushProvider = newStyle.BackBrushProvider;
                ds.ForeColor = newStyle.ForeColor;
                ds.Border = newStyle.Border;
                ds.BorderBrush = newStyle.BorderBrush;
                return true;
            }

            return base.UpdateStyle(ds, targetElement);
        }

        #region ITextBoxView

        bool ITextBoxView.IsHot
        {
            get
            {
                return IsHot;
            }

            set
            {
                IsHot = value;
            }
        }

        bool ITextBoxView.Focused
        {
            get
            {
                return Focused;
            }
        }

        void ITextBoxView.Invalidate()
        {
            Invalidate();
        }

        void IInputView.RescaleConstantsForDpi(int deviceDpi)
        {
            RescaleConstantsForDpi(deviceDpi);
        }
        #endregion ITextBoxView
    }
}

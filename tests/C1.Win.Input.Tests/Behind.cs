using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using C1.Win.Input.Base;
using C1.Win.Input.Formating;
using C1.Win.Input.Theming;
using C1.Win.Input.Utils;
using C1.Win.Input.View;
using C1.Win.Themes;

namespace C1.Win.Input.Tests
{
	/// <summary>
	/// Builds the licensed controls behind their licence check, as CONVENTIONS allows: the object is
	/// created without its constructor, the base class constructor is run by reflection, and the rest
	/// of the control's own constructor is done here.
	/// </summary>
	internal static class Behind
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

		private static T Create<T>(System.Type baseType, params object[] args)
		{
			var control = (T)FormatterServices.GetUninitializedObject(typeof(T));
			var types = Array.ConvertAll<object, System.Type>(args, a => a is BaseThemeProvider ? typeof(BaseThemeProvider) : a.GetType());
			baseType.GetConstructor(Flags, null, types, null).Invoke(control, args);
			return control;
		}

		private static void Set(object target, System.Type type, string field, object value)
		{
			type.GetField(field, Flags).SetValue(target, value);
		}

		public static C1Label Label()
		{
			var label = FormatterServices.GetUninitializedObject(typeof(C1Label));
			var view = new LabelView();
			Set(label, typeof(C1Label), "_view", view);
			typeof(C1InputControl).GetConstructor(Flags, null, new System.Type[] { typeof(BaseThemeProvider) }, null).Invoke(label, new object[] { new LabelThemeProvider() });
			var result = (C1Label)label;
			result.Element = view;
			Set(result, typeof(C1Label), "_imageService", new ImageToIconService());
			result.TextAlign = ContentAlignment.TopLeft;
			result.ImageAlign = ContentAlignment.MiddleCenter;
			result.UseMnemonic = true;
			return result;
		}

		public static C1NumericEdit NumericEdit()
		{
			var edit = Create<C1NumericEdit>(typeof(C1TextBoxBase), new NumericEditThemeProvider());
			Set(edit, typeof(C1NumericEdit), "_increment", 1m);
			var view = new NumericEditView();
			Set(edit, typeof(C1NumericEdit), "_view", view);
			typeof(C1TextBoxBase).GetMethod("InitilizeView", Flags).Invoke(edit, new object[] { view });
			var inner = (IInternalNumericEdit)edit.TextBox;
			Set(edit, typeof(C1NumericEdit), "_internalNumericEdit", inner);
			Set(edit, typeof(C1NumericEdit), "_numericInputHelper", inner.NumericInputHelper);
			edit.DataType = typeof(decimal);
			edit.ApplyStyle();
			return edit;
		}

		public static C1MaskedTextBox MaskedTextBox()
		{
			var box = (C1MaskedTextBox)FormatterServices.GetUninitializedObject(typeof(C1MaskedTextBox));
			typeof(C1TextBox).GetConstructor(System.Type.EmptyTypes).Invoke(box, null);
			Set(box, typeof(C1MaskedTextBox), "<MaskInfo>k__BackingField", new MaskInfo(box, false));
			Set(box, typeof(C1MaskedTextBox), "_internalTextBox", box.TextBox as IInternalTextBox);
			return box;
		}

		/// <summary>Types keys into the inner text box, as the keyboard does.</summary>
		public static void Type(TextBoxBase textBox, string keys)
		{
			var onKeyPress = typeof(Control).GetMethod("OnKeyPress", Flags);
			foreach (char c in keys)
			{
				var e = new KeyPressEventArgs(c);
				onKeyPress.Invoke(textBox, new object[] { e });
				if (!e.Handled && !char.IsControl(c))
					textBox.SelectedText = c.ToString();
			}
		}
	}
}

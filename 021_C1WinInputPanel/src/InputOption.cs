using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// An option of a combo box or a menu item.
	/// </summary>
	public class InputOption : InputComponent
	{
		private string _text = "";

		internal override Control CreateControl()
		{
			return null;
		}

		/// <inheritdoc/>
		public override string Text
		{
			get { return _text; }
			set
			{
				_text = value ?? "";
				(Owner as InputDropDown)?.OptionsChanged();
			}
		}

		/// <summary>Gets or sets the value the option stands for; by default its text.</summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		public new object Value { get; set; }

		/// <inheritdoc/>
		public override string ToString()
		{
			return _text;
		}
	}
}

using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Input
{
	/// <summary>
	/// An item of a combo box: its display text, value and icon.
	/// </summary>
	[ToolboxItem(false)]
	public class ComboBoxItem
	{
		private IComboBox _owner;

		/// <summary>Initializes a new instance of the <see cref="ComboBoxItem"/> class.</summary>
		public ComboBoxItem()
		{
		}

		internal ComboBoxItem(IComboBox owner)
		{
			_owner = owner;
		}

		/// <summary>Gets or sets the text shown for the item; by default the value's text.</summary>
		[DefaultValue(null)]
		public string DisplayText
		{
			get { return _displayText ?? System.Convert.ToString(Value); }
			set { _displayText = value; }
		}
		private string _displayText;

		/// <summary>Gets or sets the value of the item.</summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		public object Value { get; set; }

		/// <summary>Gets or sets the icon of the item.</summary>
		[DefaultValue(null)]
		public C1Icon Icon { get; set; }

		/// <summary>Gets or sets the index of the item's image in <see cref="ImageList"/>.</summary>
		[DefaultValue(-1)]
		public int ImageIndex { get; set; } = -1;

		/// <summary>Gets or sets the key of the item's image in <see cref="ImageList"/>.</summary>
		[DefaultValue("")]
		public string ImageKey { get; set; } = "";

		/// <summary>Gets the image list of the owner combo box.</summary>
		[Browsable(false)]
		public ImageList ImageList
		{
			get { return _owner?.ItemsImageList; }
		}

		internal void SetOwner(IComboBox owner)
		{
			_owner = owner;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return DisplayText ?? string.Empty;
		}
	}
}

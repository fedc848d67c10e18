using System.ComponentModel;
using System.Windows.Forms;
using C1.Win.TreeView.Localization;

namespace C1.Win.TreeView
{
	/// <summary>
	/// The check box in the header of the first visible column.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class CheckBoxInfo : INotifyPropertyChanged
	{
		private bool _visible;
		private CheckState _checkState;

		/// <summary>
		/// Occurs when the check box changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Gets or sets whether the header check box is shown.
		/// </summary>
		[C1Description("CheckBoxInfo.Visible", "Gets or sets whether the header check box is shown."), DefaultValue(false)]
		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					_visible = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Visible)));
				}
			}
		}

		/// <summary>
		/// Gets or sets the state of the header check box.
		/// </summary>
		[C1Description("CheckBoxInfo.CheckState", "Gets or sets the state of the header check box."), DefaultValue(CheckState.Unchecked)]
		public CheckState CheckState
		{
			get { return _checkState; }
			set
			{
				if (_checkState != value)
				{
					_checkState = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CheckState)));
				}
			}
		}

		/// <summary>
		/// Provides a string representation of this object.
		/// </summary>
		public override string ToString()
		{
			return "Header check box";
		}
	}
}

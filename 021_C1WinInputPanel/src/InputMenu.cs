using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// A button that drops down its options as a menu; choosing one raises <see cref="ItemClicked"/>.
	/// </summary>
	public class InputMenu : InputDropDown
	{
		private readonly ContextMenuStrip _menu = new ContextMenuStrip();

		internal override Control CreateControl()
		{
			var button = new Button { AutoSize = true };
			button.Click += (s, e) => ShowMenu();
			return button;
		}

		internal void ShowMenu()
		{
			_menu.Show(Control, 0, Control.Height);
		}

		internal override void RefreshOptions()
		{
			_menu.Items.Clear();
			foreach (InputOption option in Items)
			{
				var item = _menu.Items.Add(option.Text);
				item.Tag = option;
				item.Click += (s, e) => OnItemClicked(new InputMenuEventArgs((InputOption)((ToolStripItem)s).Tag));
			}
		}

		/// <summary>Occurs when an option of the menu is chosen.</summary>
		public event EventHandler<InputMenuEventArgs> ItemClicked;

		/// <summary>Raises <see cref="ItemClicked"/>.</summary>
		protected virtual void OnItemClicked(InputMenuEventArgs e)
		{
			ItemClicked?.Invoke(this, e);
		}

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_menu.Dispose();
			base.Dispose(disposing);
		}
	}
}

using System;
using System.Windows.Forms;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// Buttons that move to the first, previous, next and last record of its data source, and the
	/// position of the current one.
	/// </summary>
	public class InputDataNavigator : InputComponent
	{
		private Label _position;

		/// <summary>Initializes a new instance of the <see cref="InputDataNavigator"/> class.</summary>
		public InputDataNavigator()
		{
			Break = true;
		}

		internal override Control CreateControl()
		{
			var panel = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
			panel.Controls.Add(CreateButton("|<", m => 0));
			panel.Controls.Add(CreateButton("<", m => m.Position - 1));
			_position = new Label { AutoSize = true, Anchor = AnchorStyles.Left, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
			panel.Controls.Add(_position);
			panel.Controls.Add(CreateButton(">", m => m.Position + 1));
			panel.Controls.Add(CreateButton(">|", m => m.Count - 1));
			return panel;
		}

		private Button CreateButton(string text, Func<CurrencyManager, int> move)
		{
			var button = new Button { Text = text, Width = 32 };
			button.Click += (s, e) =>
			{
				var manager = CurrencyManager;
				if (manager != null && manager.Count > 0)
				{
					// Leaving the edited item first writes its value.
					manager.EndCurrentEdit();
					manager.Position = Math.Max(0, Math.Min(manager.Count - 1, move(manager)));
				}
			};
			return button;
		}

		internal override void OnBound()
		{
			CurrencyManager.PositionChanged += (s, e) => ShowPosition();
			CurrencyManager.ListChanged += (s, e) => ShowPosition();
			ShowPosition();
		}

		private void ShowPosition()
		{
			var manager = CurrencyManager;
			if (manager != null && _position != null)
			{
				_position.Text = string.Format(CultureInfo, "{0} / {1}", manager.Position + 1, manager.Count);
				XInputElement.SetDirty(true);
			}
		}

		internal override void SetControlReadOnly(bool readOnly)
		{
		}
	}
}

using System.Drawing;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// A theme brush of one color.
	/// </summary>
	public class ThemeSolidBrush : ThemeBrushBase
	{
		internal const string KindName = "Solid";

		/// <summary>Initializes a new transparent brush.</summary>
		public ThemeSolidBrush()
		{
		}

		/// <summary>Initializes a new brush of a color.</summary>
		public ThemeSolidBrush(Color color)
		{
			Color = color;
		}

		/// <summary>Gets or sets the color.</summary>
		public Color Color { get; set; }

		/// <summary>Creates a solid brush of the color.</summary>
		public override Brush GetBrush(Rectangle rect)
		{
			return new SolidBrush(Color);
		}

		/// <summary>A solid brush paints every rectangle the same.</summary>
		public override bool DependOnRect()
		{
			return false;
		}

		/// <inheritdoc/>
		protected override string Kind
		{
			get { return KindName; }
		}

		/// <inheritdoc/>
		private protected override void Encode(ValuesStore store)
		{
			store.Add(Utils.Utils.ColorToString(Color));
		}

		/// <inheritdoc/>
		private protected override bool Decode(ValuesStore store)
		{
			Color c;
			if (!NextColor(store, out c))
				return false;
			Color = c;
			return true;
		}
	}
}

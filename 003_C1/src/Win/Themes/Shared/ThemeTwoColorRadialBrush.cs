using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// A radial theme gradient from a center color to a surround color, with an optional blend.
	/// </summary>
	public class ThemeTwoColorRadialBrush : ThemeRadialBrush
	{
		internal const string KindName = "TwoColorRadial";

		/// <summary>Gets or sets the color at the center.</summary>
		public Color CenterColor { get; set; }

		/// <summary>Gets or sets the color at the edge.</summary>
		public Color SurroundColor { get; set; }

		/// <summary>Gets or sets the blend of the two colors; null for an even blend.</summary>
		public Blend Blend { get; set; }

		/// <inheritdoc/>
		protected override void SetColors(PathGradientBrush brush)
		{
			brush.CenterColor = CenterColor;
			brush.SurroundColors = new[] { SurroundColor };
			if (Blend != null)
				brush.Blend = Blend;
		}

		/// <inheritdoc/>
		protected override string Kind
		{
			get { return KindName; }
		}

		/// <inheritdoc/>
		private protected override void Encode(ValuesStore store)
		{
			base.Encode(store);
			store.Add(Utils.Utils.ColorToString(CenterColor));
			store.Add(Utils.Utils.ColorToString(SurroundColor));
			store.Add(Utils.Utils.BlendToString(Blend));
		}

		/// <inheritdoc/>
		private protected override bool Decode(ValuesStore store)
		{
			Color center, surround;
			Blend blend;
			if (!base.Decode(store) || !NextColor(store, out center) || !NextColor(store, out surround))
				return false;
			if (!Utils.Utils.TryBlendFromString(store.Next() ? store.Value : null, out blend))
				return false;
			CenterColor = center;
			SurroundColor = surround;
			Blend = blend;
			return true;
		}
	}
}

using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// A linear theme gradient from a start color to an end color, with an optional blend.
	/// </summary>
	public class ThemeTwoColorLinearBrush : ThemeLinearBrush
	{
		internal const string KindName = "TwoColorLinear";

		/// <summary>Gets or sets the start color.</summary>
		public Color StartColor { get; set; }

		/// <summary>Gets or sets the end color.</summary>
		public Color EndColor { get; set; }

		/// <summary>Gets or sets the blend of the two colors; null for an even blend.</summary>
		public Blend Blend { get; set; }

		/// <inheritdoc/>
		protected override void SetColors(LinearGradientBrush brush)
		{
			brush.LinearColors = new[] { StartColor, EndColor };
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
			store.Add(Utils.Utils.ColorToString(StartColor));
			store.Add(Utils.Utils.ColorToString(EndColor));
			store.Add(Utils.Utils.BlendToString(Blend));
		}

		/// <inheritdoc/>
		private protected override bool Decode(ValuesStore store)
		{
			Color start, end;
			Blend blend;
			if (!base.Decode(store) || !NextColor(store, out start) || !NextColor(store, out end))
				return false;
			if (!Utils.Utils.TryBlendFromString(store.Next() ? store.Value : null, out blend))
				return false;
			StartColor = start;
			EndColor = end;
			Blend = blend;
			return true;
		}
	}
}

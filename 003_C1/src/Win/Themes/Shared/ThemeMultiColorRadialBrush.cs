using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	/// <summary>
	/// A radial theme gradient through several colors at given positions.
	/// </summary>
	public class ThemeMultiColorRadialBrush : ThemeRadialBrush
	{
		internal const string KindName = "MultiColorRadial";

		/// <summary>Gets or sets the colors and their positions.</summary>
		public ColorBlend InterpolationColors { get; set; }

		/// <inheritdoc/>
		protected override void SetColors(PathGradientBrush brush)
		{
			if (InterpolationColors != null)
				brush.InterpolationColors = InterpolationColors;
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
			store.Add(Utils.Utils.ColorBlendToString(InterpolationColors));
		}

		/// <inheritdoc/>
		private protected override bool Decode(ValuesStore store)
		{
			ColorBlend colors;
			if (!base.Decode(store) || !store.Next() || !Utils.Utils.TryColorBlendFromString(store.Value, out colors))
				return false;
			InterpolationColors = colors;
			return true;
		}
	}
}

/*
 * Defines the sparkline's themable style. Ten named, typed properties are registered with the
 * BaseC1FrameworkStyle base and stored through GetProperty/SetProperty rather than in fields. Each
 * public property has a ShouldSerialize and Reset companion that compares against, or copies from,
 * the provider's default theme. When no default theme exists, they fall back to Color.Empty or
 * zero. The default is reached through DefaultStyle, which reads ThemeProvider.DefaultTheme, and
 * Clone builds a fresh theme on the same provider before copying values into it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Win;
using C1.Win.Themes;
using C1.Win.Sparkline.Localization;

namespace C1.Win.Sparkline
{
	internal class SparklineTheme : BaseC1FrameworkStyle
	{
		/// <summary>
		/// The names in this array must match the strings used by every getter and setter below.
		/// The declared types must match the getters' unboxing casts: LineWeight is stored as a
		/// boxed double and BarDistance as a boxed int, and a mismatch would make the cast throw
		/// InvalidCastException.
		/// </summary>
		internal SparklineTheme(SparklineThemeProvider sparklineThemeProvider)
			: base(sparklineThemeProvider, "SparklineTheme", new StyledPropertyInfo[] 
				{
					new StyledPropertyInfo("AxisColor", typeof(Color)),
					new StyledPropertyInfo("FirstMarkerColor", typeof(Color)),
					new StyledPropertyInfo("HighMarkerColor", typeof(Color)),
					new StyledPropertyInfo("LastMarkerColor", typeof(Color)),
					new StyledPropertyInfo("LineWeight", typeof(double)),
					new StyledPropertyInfo("LowMarkerColor", typeof(Color)),
					new StyledPropertyInfo("MarkersColor", typeof(Color)),
					new StyledPropertyInfo("NegativeColor", typeof(Color)),
					new StyledPropertyInfo("SeriesColor", typeof(Color)),
					new StyledPropertyInfo("BarDistance", typeof(int))
				}
			)
		{
			Root = "C1Sparkline";
			// Every property starts at Color.Empty or zero.
			// SparklineThemeProvider.CreateEmptyTheme overwrites these values with concrete ones
			// for the theme it builds.
			AxisColor = Color.Empty;
			FirstMarkerColor = Color.Empty;
			HighMarkerColor = Color.Empty;
			LastMarkerColor = Color.Empty;
			LineWeight = 0.0;
			LowMarkerColor = Color.Empty;
			MarkersColor = Color.Empty;
			NegativeColor = Color.Empty;
			SeriesColor = Color.Empty;
			BarDistance = 0;
		}

		// AxisColor
		[C1Category("Appearance")]
		[C1Description("Styles.AxisColor", "Gets or sets the color of the axis.")]
		public Color AxisColor
		{
			get { return (Color)GetProperty("AxisColor"); }
			set { SetProperty("AxisColor", value); }
		}

		/// <summary>
		/// Follows the ShouldSerialize/Reset naming pattern used by component designers. It returns
		/// true only when the value differs from the default theme's value. For example, if the
		/// default has Black and this theme has Black, it returns false. With no default theme, any
		/// color other than Color.Empty returns true.
		/// </summary>
		protected internal bool ShouldSerializeAxisColor()
		{
			Color value = AxisColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.AxisColor : Color.Empty));
		}
		/// <summary>
		/// Restores the default theme's value, or Color.Empty when there is no default theme.
		/// Afterwards, ShouldSerializeAxisColor returns false.
		/// </summary>
		protected internal void ResetAxisColor()
		{
			AxisColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.AxisColor : Color.Empty;
		}
		// FirstMarkerColor
		[C1Category("Appearance")]
		[C1Description("Styles.FirstMarkerColor", "Gets or sets the color of the first data point.")]
		public Color FirstMarkerColor
		{
			get { return (Color)GetProperty("FirstMarkerColor"); }
			set { SetProperty("FirstMarkerColor", value); }
		}

		protected internal bool ShouldSerializeFirstMarkerColor()
		{
			Color value = FirstMarkerColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.FirstMarkerColor : Color.Empty));
		}
		protected internal void ResetFirstMarkerColor()
		{
			FirstMarkerColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.FirstMarkerColor : Color.Empty;
		}
		// HighMarkerColor
		[C1Category("Appearance")]
		[C1Description("Styles.HighMarkerColor", "Gets or sets the color of the highest data point.")]
		public Color HighMarkerColor
		{
			get { return (Color)GetProperty("HighMarkerColor"); }
			set { SetProperty("HighMarkerColor", value); }
		}

		protected internal bool ShouldSerializeHighMarkerColor()
		{
			Color value = HighMarkerColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.HighMarkerColor : Color.Empty));
		}
		protected internal void ResetHighMarkerColor()
		{
			HighMarkerColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.HighMarkerColor : Color.Empty;
		}
		// LastMarkerColor
		[C1Category("Appearance")]
		[C1Description("Styles.LastMarkerColor", "Gets or sets the color of the last data point.")]
		public Color LastMarkerColor
		{
			get { return (Color)GetProperty("LastMarkerColor"); }
			set { SetProperty("LastMarkerColor", value); }
		}

		protected internal bool ShouldSerializeLastMarkerColor()
		{
			Color value = LastMarkerColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.LastMarkerColor : Color.Empty));
		}
		protected internal void ResetLastMarkerColor()
		{
			LastMarkerColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.LastMarkerColor : Color.Empty;
		}
		// LineWeight
		[C1Category("Appearance")]
		[C1Description("Styles.LineWeight", "Gets or sets a value that specifies the line weight.")]
		public double LineWeight
		{
			// The unboxing cast requires the stored object to be a double. Assigning an int
			// through this property is safe because C# converts it to double before SetProperty
			// boxes it.
			get { return (double)GetProperty("LineWeight"); }
			set { SetProperty("LineWeight", value); }
		}

		protected internal bool ShouldSerializeLineWeight()
		{
			double value = LineWeight;
			// double.Equals compares exactly, so 1.0 against 1.0000001 counts as different and
			// would be serialized.
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.LineWeight : 0.0));
		}
		protected internal void ResetLineWeight()
		{
			LineWeight = DefaultSparklineTheme != null ? DefaultSparklineTheme.LineWeight : 0.0;
		}
		// LowMarkerColor
		[C1Category("Appearance")]
		[C1Description("Styles.LowMarkerColor", "Gets or sets the color of the lowest data point.")]
		public Color LowMarkerColor
		{
			get { return (Color)GetProperty("LowMarkerColor"); }
			set { SetProperty("LowMarkerColor", value); }
		}

		protected internal bool ShouldSerializeLowMarkerColor()
		{
			Color value = LowMarkerColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.LowMarkerColor : Color.Empty));
		}
		protected internal void ResetLowMarkerColor()
		{
			LowMarkerColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.LowMarkerColor : Color.Empty;
		}
		// MarkersColor
		[C1Category("Appearance")]
		[C1Description("Styles.MarkersColor", "Gets or sets a value that specifies the color of the data markers.")]
		public Color MarkersColor
		{
			get { return (Color)GetProperty("MarkersColor"); }
			set { SetProperty("MarkersColor", value); }
		}

		protected internal bool ShouldSerializeMarkersColor()
		{
			Color value = MarkersColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.MarkersColor : Color.Empty));
		}
		protected internal void ResetMarkersColor()
		{
			MarkersColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.MarkersColor : Color.Empty;
		}
		// NegativeColor
		[C1Category("Appearance")]
		[C1Description("Styles.NegativeColor", "Gets or sets a value that specifies the color of the negative data points.")]
		public Color NegativeColor
		{
			get { return (Color)GetProperty("NegativeColor"); }
			set { SetProperty("NegativeColor", value); }
		}

		protected internal bool ShouldSerializeNegativeColor()
		{
			Color value = NegativeColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.NegativeColor : Color.Empty));
		}
		protected internal void ResetNegativeColor()
		{
			NegativeColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.NegativeColor : Color.Empty;
		}
		// SeriesColor
		[C1Category("Appearance")]
		[C1Description("Styles.SeriesColor", "Gets or sets a value that specifies the color sparkline.")]
		public Color SeriesColor
		{
			get { return (Color)GetProperty("SeriesColor"); }
			set { SetProperty("SeriesColor", value); }
		}

		protected internal bool ShouldSerializeSeriesColor()
		{
			Color value = SeriesColor;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.SeriesColor : Color.Empty));
		}
		protected internal void ResetSeriesColor()
		{
			SeriesColor = DefaultSparklineTheme != null ? DefaultSparklineTheme.SeriesColor : Color.Empty;
		}
		// BarDistance
		[C1Category("Appearance")]
		[C1Description("Styles.BarDistance", "Specifies the distance between two bars of a bar sparkline.")]
		public int BarDistance
		{
			// The stored value must be a boxed int; the default with no default theme is 0.
			get { return (int)GetProperty("BarDistance"); }
			set { SetProperty("BarDistance", value); }
		}

		protected internal bool ShouldSerializeBarDistance()
		{
			int value = BarDistance;
			return (!value.Equals(DefaultSparklineTheme != null ? DefaultSparklineTheme.BarDistance : 0));
		}
		protected internal void ResetBarDistance()
		{
			BarDistance = DefaultSparklineTheme != null ? DefaultSparklineTheme.BarDistance : 0;
		}
		/// <summary>
		/// Every ShouldSerialize and Reset method reaches the default through this property, which
		/// reads the provider's DefaultTheme on each call.
		/// </summary>
		protected override BaseStyle DefaultStyle
		{
			get
			{
				return ThemeProvider.DefaultTheme;
			}
		}

		/// <summary>
		/// The constructor resets every property to Empty or zero, so Copy(this) is what carries
		/// the current values into the new instance. The clone shares this theme's provider.
		/// </summary>
		public override BaseStyle Clone()
		{
			SparklineTheme style = new SparklineTheme((SparklineThemeProvider)ThemeProvider);
			style.Copy(this);
			return style;
		}

		/// <summary>
		/// A null DefaultStyle casts to null, which lets the ShouldSerialize/Reset null checks fall
		/// back to Empty or zero.
		/// </summary>
		private SparklineTheme DefaultSparklineTheme
		{
			get { return (SparklineTheme)DefaultStyle; }
		}
	}
}

/*
 * Models one series of a report chart field: data source name, X and Y expressions, label, chart
 * type, visibility, symbol settings, three styles and a hyperlink. Y expressions share one array,
 * and YExpression and Y1Expression to Y3Expression address slots 0 to 3 of it through
 * GetYExpression and SetYExpression. Setters raise OnPropertyChanged only on a real change. The
 * label, styles and hyperlink are created once in the constructor and afterwards mutated in place.
 * A static PropsTable maps each property name to a writer and a reader, and CopyTo pushes
 * rendering settings to the document-side series.
 */
using System;
using System.ComponentModel;
using C1.Win.Document;
using C1.Win.Document.Serialization;
using System.Reflection;
using SmartAssembly.Attributes;
using C1.Win.FlexReport.ScriptEngine;
using C1.Chart;

namespace C1.Win.FlexReport.FlexChart
{
	/// <summary>
	/// Series
	/// </summary>
	public class Series : ChartNamedObject, IScriptContextProvider, IStyleOwner
	{
		#region fields

		/// <summary>
		/// These defaults feed the field initializers, the DefaultValue attributes and the
		/// PropsTable writers, so changing one constant moves all three in step.
		/// </summary>
		private const C1.Chart.SeriesVisibility c_DefVisibility = C1.Chart.SeriesVisibility.Visible;
		/// <summary>
		/// A null chart type means the series sets no type of its own; ShouldSerializeChartType
		/// writes the type only when it is non-null.
		/// </summary>
		private static readonly C1.Chart.ChartType? c_DefChartType = null;
		private const double c_DefSymbolSize = 150;
		private const C1.Chart.SymbolMarker c_DefSymbolMarker = C1.Chart.SymbolMarker.Dot;

		#endregion

		#region ctor

		/// <summary>
		/// Creates new instance of the Series.
		/// </summary>
		public Series()
		{
			// Owner = this ties the label and hyperlink back to this series, whose
			// IScriptContextProvider implementation receives their change notifications. The
			// styles are built here once and never replaced, so the getters never return null.
			_label = new ScriptStringValue() { Owner = this };
			_style = new ChartStyle(this, null);
			_altStyle = new ChartStyle(this, null);
			_symbolStyle = new ChartStyle(this, null);
			_hyperlink = new ReportHyperlink { Owner = this };
		}

		#endregion

		#region public methods

		/// <summary>
		/// Only chart type, style, symbol style, marker, size and visibility are copied to the
		/// destination; expressions, label, alt style and hyperlink are left untouched by this
		/// method.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void CopyTo(C1.Win.Document.FlexChart.Series dst)
		{
			dst.ChartType = _chartType;
			_style.CopyTo(dst.Style);
			_symbolStyle.CopyTo(dst.SymbolStyle);
			dst.SymbolMarker = _symbolMarker;
			dst.SymbolSize = _symbolSize;
			dst.Visibility = _visibility;
		}

		#endregion

		#region support methods for serialization services

		/// <summary>
		/// These methods follow the System.ComponentModel ShouldSerializeX/ResetX naming pattern,
		/// so the property grid and designer serialization find them by name. Renaming a property
		/// without renaming its pair silently detaches them.
		/// </summary>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeDataSourceName()
		{
			return !string.IsNullOrEmpty(_dataSourceName);
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeXExpression()
		{
			return !string.IsNullOrEmpty(_xExpression);
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private void ResetXExpression()
		{
			_xExpression = null;
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeYExpressions()
		{
			return _yExpressions != null && _yExpressions.Length > 0;
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private void ResetYExpressions()
		{
			_yExpressions = null;
		}

		#region ChartType

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeChartType()
		{
			return _chartType != null;
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private void ResetChartType()
		{
			_chartType = null;
		}

		#endregion

		#region Style

		/// <summary>
		/// The style objects decide for themselves whether they differ from their defaults; the
		/// series only forwards the question.
		/// </summary>
		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeStyle()
		{
			return _style.ShouldSerialize();
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private void ResetStyle()
		{
			_style.Reset();
		}

		#endregion

		#region AltStyle

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeAltStyle()
		{
			return _altStyle.ShouldSerialize();
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private void ResetAltStyle()
		{
			_altStyle.Reset();
		}

		#endregion

		#region SymbolStyle

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private bool ShouldSerializeSymbolStyle()
		{
			return _symbolStyle.ShouldSerialize();
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		private void ResetSymbolStyle()
		{
			_symbolStyle.Reset();
		}

		#endregion

		#region Hyperlink

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal bool ShouldSerializeHyperlink()
		{
			return _hyperlink.ShouldSerialize();
		}

		[Obfuscation(Exclude = true), DoNotObfuscate]
		internal void ResetHyperlink()
		{
			_hyperlink.Reset();
		}

		#endregion

		#endregion

		#region C1Prop serialization support

		/// <summary>
		/// One static table is shared by every series, so it must hold no per-instance state.
		/// </summary>
		internal override IC1PropsTable GetPropsTable()
		{
			return s_PropsTable;
		}

		string[] _yExpressions;

		/// <summary>
		/// A null array or an index past its end yields null. For example, with ["a"], index 2
		/// gives null rather than throwing.
		/// </summary>
		private string GetYExpression(int index)
		{
			if (_yExpressions != null && _yExpressions.Length > index)
				return _yExpressions[index];

			return null;
		}

		/// <summary>
		/// The array grows to index + 1, keeping existing entries. For example, ["x"] with index 2
		/// set to "z" becomes ["x", null, "z"] and raises a change. Growth happens before the
		/// comparison, so storing null past the end still lengthens the array without raising a
		/// change.
		/// </summary>
		private void SetYExpression(int index, string value)
		{
			if (_yExpressions == null)
			{
				_yExpressions = new string[index + 1];
			}
			else if (_yExpressions.Length <= index)
			{
				var values = new string[index + 1];
				for (int i = 0; i < _yExpressions.Length; i++)
					values[i] = _yExpressions[i];

				_yExpressions = values;
			}

			if (_yExpressions[index] != value)
			{
				_yExpressions[index] = value;
				OnPropertyChanged();
			}
		}

		#endregion

		/// <summary>
		/// Called after a render pass; ResetState instead resets the evaluated values of the same
		/// two objects.
		/// </summary>
		internal virtual void AfterRender()
		{
			// dispose ScriptContext
			_label.Deinit();
			_hyperlink.AfterRender();
		}

		internal virtual void ResetState()
		{
			_label.ResetValue();
			_hyperlink.ResetValue();
		}

		/// <summary>
		/// base.SetOwner runs first because Field reads Owner. Each style's font then inherits from
		/// the chart field's font, or from nothing when the series is not yet inside a field.
		/// </summary>
		protected override void SetOwner(object value)
		{
			base.SetOwner(value);

			var font = Field == null ? null : Field.Font;

			_style.Font.Parent = font;
			_altStyle.Font.Parent = font;
			_symbolStyle.Font.Parent = font;
		}

		#region Overrides of ChartNamedObject

		public override object CreateSame()
		{
			return new C1.Win.FlexReport.FlexChart.Series();
		}

		/// <summary>
		/// The Y array is cloned so the two series never share one array. Label, styles and
		/// hyperlink are copied into this series' own instances rather than replacing the
		/// references. No change event is raised here.
		/// </summary>
		public override void AssignFrom(object source)
		{
			Series src = source as Series;
			if (src == null) return; // must not got here, but to be safe

			_yExpressions = src._yExpressions == null ? null : (string[])src._yExpressions.Clone();
			_dataSourceName = src._dataSourceName;
			_xExpression = src._xExpression;
			_label.AssignFrom(src._label);
			_chartType = src._chartType;
			_visibility = src._visibility;
			_symbolSize = src._symbolSize;
			_symbolMarker = src._symbolMarker;

			_style.AssignFrom(src._style);
			_altStyle.AssignFrom(src._altStyle);
			_symbolStyle.AssignFrom(src._symbolStyle);

			_hyperlink.AssignFrom(src._hyperlink);
		}

		/// <summary>
		/// The chain is series, then SeriesCollection, then chart field; if either link is missing,
		/// the result is null.
		/// </summary>
		public override FlexChartFieldBase Field
		{
			get
			{
				var col = Owner as SeriesCollection;
				return col == null ? null : col.Owner as FlexChartFieldBase;
			}
		}

		#endregion

		#region public properties

		#region Data

		private string _dataSourceName;
		[C1Category("Data")]
		[C1Description("FlexChartSeries.DataSource", "The series's data source. The default is to use the chart's data source.")]
		public string DataSourceName
		{
			get { return _dataSourceName; }
			set
			{
				if (_dataSourceName == value)
					return;
				_dataSourceName = value;
				OnPropertyChanged();
			}
		}

		private string _xExpression;
		[C1Category("Data")]
		[C1Description("FlexChartSeries.XExpression", "Specifies an expression used to obtain X data.")]
		public string XExpression 
		{
			get { return _xExpression; }
			set
			{
				if (_xExpression == value)
					return;
				_xExpression = value;
				OnPropertyChanged();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public bool HasYExpressions
		{
			get { return _yExpressions != null && _yExpressions.Length > 0; }
		}

		/// <summary>
		/// Equality is by reference, so assigning a new array with the same contents still raises a
		/// change. The array is stored as given, not copied.
		/// </summary>
		public string[] YExpressions
		{
			get { return _yExpressions; }
			set
			{
				if (_yExpressions == value)
					return;
				_yExpressions = value;
				OnPropertyChanged();
			}
		}

		/// <summary>
		/// Slot 0 of the shared array. Setting Y3Expression on a series with no Y expressions
		/// creates an array of length 4 whose first three entries are null.
		/// </summary>
		[C1Category("Data")]
		[C1Description("FlexChartSeries.YExpression", "Specifies an expression used to obtain Y data.")]
		public string YExpression
		{
			get { return GetYExpression(0); }
			set { SetYExpression(0, value); }
		}

		[C1Category("Additional")]
		[C1Description("FlexChartSeries.Y1Expression", "Specifies an expression used to obtain Y1 data for Hi-Lo, Hi-Lo-Open-Close, Candle and Bubble charts.")]
		public string Y1Expression
		{
			get { return GetYExpression(1); }
			set { SetYExpression(1, value); }
		}

		[C1Category("Additional")]
		[C1Description("FlexChartSeries.Y2Expression", "Specifies an expression used to obtain Y2 data for Hi-Lo, Hi-Lo-Open-Close and Candle charts.")]
		public string Y2Expression
		{
			get { return GetYExpression(2); }
			set { SetYExpression(2, value); }
		}

		[C1Category("Additional")]
		[C1Description("FlexChartSeries.Y3Expression", "Specifies an expression used to obtain Y3 data for Hi-Lo, Hi-Lo-Open-Close and Candle charts.")]
		public string Y3Expression
		{
			get { return GetYExpression(3); }
			set { SetYExpression(3, value); }
		}

		private ScriptStringValue _label;
		[C1Category("Data")]
		[C1Description("FlexChartSeries.Label", "Text or expression yielding the label of the series.")]
		public ScriptStringValue Label
		{
			get { return _label; }
			set
			{
				// The label instance itself is never replaced: SetProp copies the incoming value
				// into it and reports whether anything changed, and only then is a change raised.
				if (object.ReferenceEquals(_label, value))
					return;

				if (_label.SetProp(value))
				{
					OnPropertyChanged();
				}
			}
		}

		#endregion

		#region Style

		private ChartStyle _style;
		[C1Category("Appearance")]
		[C1Description("FlexChartSeries.Style", "Specifies the series style.")]
		public ChartStyle Style
		{
			get { return _style; }
		}

		private ChartStyle _altStyle;
		[C1Category("Appearance")]
		[C1Description("FlexChartSeries.AltStyle", "Specifies the series alternative style.")]
		public ChartStyle AltStyle
		{
			get { return _altStyle; }
		}

		#endregion

		#region Chart

		private C1.Chart.ChartType? _chartType = c_DefChartType;
		[C1Category("Chart")]
		[C1Description("FlexChartSeries.ChartType", "Specifies the series chart type.")]
		public C1.Chart.ChartType? ChartType
		{
			get { return _chartType; }
			set
			{
				if (_chartType == value)
					return;
				_chartType = value;
				OnPropertyChanged();
			}
		}

		private C1.Chart.SeriesVisibility _visibility = c_DefVisibility;
		[C1Category("Appearance")]
		[C1Description("FlexChartSeries.Visibility", "Specifies the series visibility.")]
		[DefaultValue(c_DefVisibility)]
		public C1.Chart.SeriesVisibility Visibility
		{
			get { return _visibility; }
			set
			{
				if (_visibility == value)
					return;
				_visibility = value;
				OnPropertyChanged();
			}
		}

		#endregion

		#region Symbol

		private ChartStyle _symbolStyle;
		[C1Category("Symbol")]
		[C1Description("FlexChartSeries.SymbolStyle", "Specifies the series symbol style.")]
		public ChartStyle SymbolStyle
		{
			get { return _symbolStyle; }
		}

		private double _symbolSize = c_DefSymbolSize;
		[C1Category("Symbol")]
		[C1Description("FlexChartSeries.SymbolSize", "Specifies the size (in twips) of the symbols used to render this Series.")]
		[DefaultValue(c_DefSymbolSize)]
		public double SymbolSize
		{
			get { return _symbolSize; }
			set
			{
				if (_symbolSize == value)
					return;
				_symbolSize = value;
				OnPropertyChanged();
			}
		}

		private C1.Chart.SymbolMarker _symbolMarker = c_DefSymbolMarker;
		[C1Category("Symbol")]
		[C1Description("FlexChartSeries.SymbolMarker", "Specifies the shape of marker to use for each data point in the series.")]
		[DefaultValue(c_DefSymbolMarker)]
		public C1.Chart.SymbolMarker SymbolMarker
		{
			get { return _symbolMarker; }
			set
			{
				if (_symbolMarker == value)
					return;
				_symbolMarker = value;
				OnPropertyChanged();
			}
		}

		#endregion

		#region Navigation

		private ReportHyperlink _hyperlink;
		[C1Category("Navigation")]
		[C1Description("FlexChartSeries.Hyperlink", "The hyperlink associated with the series.")]
		public ReportHyperlink Hyperlink
		{
			get { return _hyperlink; }
			set { /* nop */ }
		}

		#endregion

		#endregion

		#region Implementation of IScriptContextProvider

		/// <summary>
		/// Changes inside owned script values, such as the label, surface as a change of the series
		/// itself.
		/// </summary>
		void IScriptContextProvider.OnChanged(object sender)
		{
			OnPropertyChanged();
		}

		/// <summary>
		/// Script context comes from the parent report; a series outside a report has none, so null
		/// is returned.
		/// </summary>
		ReportScriptContextBase IScriptContextProvider.ScriptContext
		{
			get
			{
				var rep = ParentReport;
				return rep == null ? null : rep.ScriptContext;
			}
		}

		#endregion

		#region PropsTable

        /// <summary>
        /// Readers assign fields directly, bypassing the setters, so loading raises no change
        /// events. Object-valued entries are read into the existing instances.
        /// </summary>
        private static readonly PropsTable s_PropsTable = new PropsTable();
		private class PropsTable : PropsTable<Series>
		{
			#region names

			private const string c_YExpressions = "YExpressions";
			private const string c_DataSourceName = "DataSourceName";
			private const string c_XExpression = "XExpression";
			private const string c_Label = "Label";
			private const string c_ChartType = "ChartType";
			private const string c_Visibility = "Visibility";
			private const string c_SymbolSize = "SymbolSize";
			private const string c_SymbolMarker = "SymbolMarker";
			private const string c_Style = "Style";
			private const string c_AltStyle = "AltStyle";
			private const string c_SymbolStyle = "SymbolStyle";
			private const string c_Hyperlink = "Hyperlink";

			#endregion

			public PropsTable()
			{
				#region YExpressions
				// Entries are written only when the array is non-empty. The reader replaces the
				// whole array with what was read, dropping any earlier slots.
				RegisterProp(c_YExpressions,
								(w, o) =>
								{
									if (o._yExpressions != null && o._yExpressions.Length > 0)
										w.WriteCollection(c_YExpressions, o._yExpressions);
								},
								(r, o) =>
								{
									var list = new System.Collections.Generic.List<string>();
									r.ReadCollection(list);
									o._yExpressions = list.ToArray();
								});
				#endregion
				#region DataSourceName
				RegisterProp(c_DataSourceName,
								(w, o) => w.WriteIfNotNullOrEmpty(c_DataSourceName, o._dataSourceName),
								(r, o) => o._dataSourceName = r.ReadString());
				#endregion
				#region XExpression
				RegisterProp(c_XExpression,
								(w, o) => w.WriteIfNotNullOrEmpty(c_XExpression, o._xExpression),
								(r, o) => o._xExpression = r.ReadString());
				#endregion
				#region Label
				RegisterProp(c_Label,
								 (w, o) =>
								 {
									 if (o._label.ShouldSerialize())
										 w.WriteObject(c_Label, o._label);
								 },
								 (r, o) => r.ReadObject(o._label));
				#endregion
				#region ChartType
				// The nullable-enum pair keeps "no chart type" distinct from any actual type.
				RegisterProp(c_ChartType,
								(w, o) =>
								{
									if (o.ShouldSerializeChartType())
										w.WriteNullableEnum(c_ChartType, o._chartType);
								},
								(r, o) => o._chartType = r.ReadNullableEnum<ChartType>());
				#endregion
				#region Visibility
				// The default passed to the writer is the same constant the field starts with, so
				// loading a file that omits the entry leaves the initial value in place.
				RegisterProp(c_Visibility,
								(w, o) => w.WriteEnum(c_Visibility, o._visibility, c_DefVisibility),
								(r, o) => o._visibility = r.ReadEnum<SeriesVisibility>());
				#endregion
				#region SymbolSize
				RegisterProp(c_SymbolSize,
								(w, o) => w.WriteDouble(c_SymbolSize, o._symbolSize, c_DefSymbolSize),
								(r, o) => o._symbolSize = r.ReadDouble());
				#endregion
				#region SymbolMarker
				RegisterProp(c_SymbolMarker,
								(w, o) => w.WriteEnum(c_SymbolMarker, o._symbolMarker, c_DefSymbolMarker),
								(r, o) => o._symbolMarker = r.ReadEnum<SymbolMarker>());
				#endregion
				#region Style
				// The three styles are stored under separate names but use the same pattern: write
				// only when the style reports something to save, and read back into the existing
				// instance.
				RegisterProp(c_Style,
								(w, o) =>
								{
									if (o.ShouldSerializeStyle())
										w.WriteObject(c_Style, o._style);
								},
								(r, o) => r.ReadObject(o._style));
				#endregion
				#region AltStyle
				RegisterProp(c_AltStyle,
								(w, o) =>
								{
									if (o.ShouldSerializeAltStyle())
										w.WriteObject(c_AltStyle, o._altStyle);
								},
								(r, o) => r.ReadObject(o._altStyle));
				#endregion
				#region SymbolStyle
				RegisterProp(c_SymbolStyle,
								(w, o) =>
								{
									if (o.ShouldSerializeSymbolStyle())
										w.WriteObject(c_SymbolStyle, o._symbolStyle);
								},
								(r, o) => r.ReadObject(o._symbolStyle));
				#endregion
				#region Hyperlink
				// Hyperlink uses the same internal ShouldSerialize check as the designer path, so
				// both agree on when it is saved.
				RegisterProp(c_Hyperlink,
								(w, o) =>
								{
									if (o.ShouldSerializeHyperlink())
										w.WriteObject(c_Hyperlink, o._hyperlink);
								},
								(r, o) => r.ReadObject(o._hyperlink));
				#endregion
			}
		}

		#endregion
	}
}

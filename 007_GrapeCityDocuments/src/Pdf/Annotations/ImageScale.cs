/*
 * Models the icon fit settings of a pushbutton widget: when the icon is scaled, whether
 * proportionally, where it sits in the leftover space and whether the border is ignored. Read maps
 * the SW, S, A and FB entries onto the fields. AssignFrom copies all four fields from another
 * instance. Both write fields directly and raise no PropertyChanged, while each setter raises it
 * only on an actual change.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Drawing;

namespace GrapeCity.Documents.Pdf.Annotations
{
	// PDF 1.7: Table 200 - Additional entries specific to a widget annotation representing a pushbutton field.
	// It has been decided to denote MK/IF dictionary as ImageScale in OM.
	internal class ImageScale : NotifyObject
	{
		/// <summary>
		/// Copies values only and fires no notifications, so listeners of this instance are not
		/// told about the new values.
		/// </summary>
		public void AssignFrom(ImageScale source)
		{
			_mode = source._mode;
			_proportional = source._proportional;
			_position = source._position;
			_ignoreBorder = source._ignoreBorder;
		}

		public ImageScale()
		{
		}

		#region Non-public

		internal void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			// If SW is missing, Mode keeps its current value; a present but unrecognised name
			// falls back to Always.
			if (pdh.TryGetName("SW", out var sw, true))
			{
				switch (sw)
				{
					case "A":
						_mode = ImageScaleMode.Always;
						break;
					case "B":
						_mode = ImageScaleMode.Bigger;
						break;
					case "S":
						_mode = ImageScaleMode.Smaller;
						break;
					case "N":
						_mode = ImageScaleMode.Never;
						break;
					default:
						_mode = c_DefMode;
						break;
				}
			}
			// A missing S counts as P, so only an explicit different name, such as A, turns
			// proportional scaling off.
			_proportional = pdh.GetName("S", "P") == "P";
			
			// Only a two-element array changes Position; for example, [0.25 1] gives PointF(0.25,
			// 1), while a missing entry or any other length keeps the current value, initially
			// (0.5, 0.5).
			if (pdh.TryGetFloatArray("A", out var floatArray, false) && floatArray.Length == 2)
			{
				_position = new PointF(floatArray[0], floatArray[1]);
			}
			_ignoreBorder = pdh.GetBool("FB", c_DefIgnoreBorder);
		}

		#endregion

		#region Object Model

		/// <summary>
		/// One shared instance holding the field defaults.
		/// </summary>
		internal static readonly ImageScale Default = new ImageScale();

		private const ImageScaleMode c_DefMode = ImageScaleMode.Always;

		public ImageScaleMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				if (_mode == value)
				{
					return;
				}
				_mode = value;
				OnPropertyChanged(nameof(Mode));
			}
		}
		private ImageScaleMode _mode;

		private const bool c_DefProportional = true;

		public bool Proportional
		{
			get
			{
				return _proportional;
			}
			set
			{
				if (_proportional == value)
				{
					return;
				}
				_proportional = value;
				OnPropertyChanged(nameof(Proportional));
			}
		}
		private bool _proportional = c_DefProportional;

		private const float c_DefPositionX = 0.5f;
		private const float c_DefPositionY = 0.5f;

		public PointF Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position == value)
				{
					return;
				}
				_position = value;
				OnPropertyChanged(nameof(Position));
			}
		}
		private PointF _position = new PointF(c_DefPositionX, c_DefPositionY);

		private const bool c_DefIgnoreBorder = false;

		public bool IgnoreBorder
		{
			get
			{
				return _ignoreBorder;
			}
			set
			{
				if (_ignoreBorder == value)
				{
					return;
				}
				_ignoreBorder = value;
				OnPropertyChanged(nameof(IgnoreBorder));
			}
		}
		private bool _ignoreBorder;

		#endregion Object Model
	}
}

/*
 * Holds the pushbutton settings of a widget annotation read from a PDF dictionary: a caption, an
 * icon, how caption and icon are laid out, the caption and icon for the down and rollover states,
 * and the icon fit settings. Read fills these from the dictionary keys. It passes the two state
 * pairs to StateAppearance.Read and the IF sub-dictionary to ImageScale.Read. The three child
 * objects are created once and only exposed through getters. Their PropertyChanged events are
 * forwarded as a change of the matching property here, so one listener on this object sees edits
 * made inside any of them.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Text;

namespace GrapeCity.Documents.Pdf.Annotations
{
	// The below defines widget annotation captions and icons (PDF 1.7 Table 8.27) for Pushbutton field only (ignoring Check Box and Radio Button).
	internal class ButtonAppearance : NotifyObject
	{
		/// <summary>
		/// The getters hand out these same instances, so edits made through them reach this
		/// object's listeners only through the handlers attached here.
		/// </summary>
		public ButtonAppearance()
		{
			_downAppearance = new StateAppearance();
			_downAppearance.PropertyChanged += OnDownAppearanceChanged;
			_rolloverAppearance = new StateAppearance();
			_rolloverAppearance.PropertyChanged += OnRolloverAppearanceChanged;
			_imageScale = new ImageScale();
			_imageScale.PropertyChanged += OnImageScaleChanged;
		}

		#region Non-public

		/// <summary>
		/// Fields are assigned directly rather than through the setters, so loading raises no
		/// PropertyChanged and skips the Image type check; the child Read calls also write their
		/// fields directly.
		/// </summary>
		internal void Read(PdfDocument doc, IPdfDictHolder pdh)
        {
			_caption = pdh.GetString("CA", null);
            _image = pdh.GetObject<IXObject, IXObject, PdfStreamObject>(doc, "I", XObjectParser.Instance);

			// A missing TP entry yields CaptionOnly; any other integer is cast to the enum as is.
			_captionImageRelation = (CaptionImageRelation)pdh.GetInt("TP", (int)CaptionImageRelation.CaptionOnly);

			_downAppearance.Read(doc, pdh, "AC", "IX");
			_rolloverAppearance.Read(doc, pdh, "RC", "RI");
			// Without an IF dictionary, ImageScale keeps whatever values it already had.
			if	(pdh.TryGetDict("IF", out var ifDict))
			{
				_imageScale.Read(doc, ifDict);
			}
		}

		private void OnDownAppearanceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(DownAppearance));
		}

		private void OnRolloverAppearanceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(RolloverAppearance));
		}

		private void OnImageScaleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			OnPropertyChanged(nameof(ImageScale));
		}

		#endregion

		#region Object Model

		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				if (_caption == value)
				{
					return;
				}
				_caption = value;
				OnPropertyChanged(nameof(Caption));
			}
		}
		private string _caption;

		public object Image
		{
			get
			{
				return _image;
			}
			set
			{
				if (_image == value)
				{
					return;
				}
				// Only null, a FormXObject or an IImage is accepted; any other value throws before
				// the field is touched, so the property keeps its previous value.
				if(value != null && !(value is FormXObject) && !(value is IImage))
                {
					throw new ArgumentException(Localization.Strings.WidgetAnnotationInvalidImage);
                }
				_image = value;
				OnPropertyChanged(nameof(Image));
			}
		}
		private object _image;

		/// <summary>
		/// Same value that Read falls back to when TP is missing.
		/// </summary>
		internal const CaptionImageRelation c_DefCaptionImageRelation = CaptionImageRelation.CaptionOnly;

		public CaptionImageRelation CaptionImageRelation
		{
			get
			{
				return _captionImageRelation;
			}
			set
			{
				if (_captionImageRelation == value)
				{
					return;
				}
				_captionImageRelation = value;
				OnPropertyChanged(nameof(CaptionImageRelation));
			}
		}
		private CaptionImageRelation _captionImageRelation;

		public StateAppearance DownAppearance
		{
			get
			{
				return _downAppearance;
			}
		}
		private StateAppearance _downAppearance;

		public StateAppearance RolloverAppearance
		{
			get
			{
				return _rolloverAppearance;
			}
		}
		private StateAppearance _rolloverAppearance;

		public ImageScale ImageScale
		{
			get
			{
				return _imageScale;
			}
		}
		private ImageScale _imageScale;

		#endregion Object Model
	}
}

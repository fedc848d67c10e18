/*
 * Holds the caption and image a widget shows in one interaction state; ButtonAppearance keeps one
 * instance for the down state and one for rollover. Read takes the dictionary keys as parameters
 * so the same class serves both states, with AC/IX passed for down and RC/RI for rollover.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.Text;

namespace GrapeCity.Documents.Pdf.Annotations
{
	// PDF 1.6: table 8.37 - Additional entries specific to a widget annotation.
	internal class StateAppearance : NotifyObject
	{
		#region Non-public

		/// <summary>
		/// Writes fields directly, so no PropertyChanged fires and the Image setter's type check is
		/// not applied; a missing caption key leaves Caption null.
		/// </summary>
		internal void Read(PdfDocument doc, IPdfDictHolder pdh, string captionKey, string imageKey)
		{
			_caption = pdh.GetString(captionKey, null);
            _image = pdh.GetObject<IXObject, IXObject, PdfStreamObject>(doc, imageKey, XObjectParser.Instance);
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
				if(value != null && !(value is Graphics.FormXObject) && !(value is Drawing.IImage))
                {
					throw new ArgumentException(Localization.Strings.WidgetAnnotationInvalidImage);
                }
				_image = value;
				OnPropertyChanged(nameof(Image));
			}
		}
		private object _image;
		#endregion Object Model
	}
}

/*
 * Represents a watermark annotation carrying a fixed-print matrix with horizontal and vertical
 * translations, plus a text and an image. Read lets AnnotationBase read its entries, then takes
 * Matrix, H and V from a FixedPrint dictionary only if one exists. Text and Image changes signal
 * that the appearance must be regenerated, while Matrix and translation changes raise no
 * notification. New instances start with zero border width and the Print flag set.
 */
using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Localization;
using System;
using GrapeCity.Documents.Pdf.Graphics;

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal class WatermarkAnnotation : AnnotationBase
	{
		#region Non-public

		internal override HashSet<string> GetKnownProps()
		{
			return s_KnownProps;
		}

		internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			base.Read(doc, pdh);
			// If FixedPrint is present, its entries are read.
			// Otherwise, the associated fields keep their current values.
			if (pdh.TryGetDict("FixedPrint", out var fixedPrintDict))
			{
				// Missing entries fall back to identity and 0; for example, a FixedPrint with only
				// H = 0.5 also resets Matrix to identity and V to 0.
				_matrix = fixedPrintDict.GetMatrix("Matrix", Matrix3x2.Identity);
				_horzTranslate = fixedPrintDict.GetFloat("H", 0f);
				_vertTranslate = fixedPrintDict.GetFloat("V", 0f);
			}
		}

		internal override string GetPdfType()
		{
			return "Watermark";
		}

		private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(AnnotationBase.s_KnownProps)
		{
			"FixedPrint"
		};

		private const float c_DefHorzTranslate = 0;
		private const float c_DefVertTranslate = 0;

		#endregion

		#region Object Model

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text == value)
				{
					return;
				}
				_text = value;
				OnPropertyAffectingAppearanceChanged();
			}
		}
		private string _text;

		public IImage Image
		{
			get
			{
				return _image;
			}
			set
			{
				// Reference comparison: assigning the same instance is a no-op, while any other
				// instance, even an equal one, triggers an update.
				if ((object)_image == (object)value)
				{
					return;
				}
				_image = value;
				OnPropertyAffectingAppearanceChanged();
			}
		}
		private IImage _image;

		public Matrix3x2 Matrix
		{
			get
			{
				return _matrix;
			}
			set
			{
				if (_matrix == value)
				{
					return;
				}
				_matrix = value;
			}
		}
		private Matrix3x2 _matrix = Matrix3x2.Identity;

		public float HorzTranslate
		{
			get
			{
				return _horzTranslate;
			}
			set
			{
				if (_horzTranslate == value)
				{
					return;
				}
				_horzTranslate = value;
			}
		}
		private float _horzTranslate;

		public float VertTranslate
		{
			get
			{
				return _vertTranslate;
			}
			set
			{
				if (_vertTranslate == value)
				{
					return;
				}
				_vertTranslate = value;
			}
		}
		private float _vertTranslate;

		public WatermarkAnnotation()
		{
			// Print is OR-ed in, keeping any flags the base constructor already set.
			Border.Width = 0;
			Flags |= AnnotationFlags.Print;
		}

		#endregion Object Model
	}
}

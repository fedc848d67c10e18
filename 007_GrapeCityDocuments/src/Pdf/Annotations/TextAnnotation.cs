/*
 * Represents a note-style markup annotation of PDF subtype Text, adding an open flag, an icon, a
 * state and a state model to what MarkupAnnotation provides. Read lets the base read its entries
 * first, then reads Open, Name, State and StateModel, which s_KnownProps adds to the base set of
 * keys. Draw maps the icon choice to a built-in PdfIcon and paints it at the transformed Rect
 * origin at the icon's own size, ignoring page rotation and zoom. The setters here raise no change
 * notification.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using C1.Win.Document.Util;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal class TextAnnotation : MarkupAnnotation
	{
		#region Non-public

		internal override HashSet<string> GetKnownProps()
		{
			return s_KnownProps;
		}

		internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			base.Read(doc, pdh);
			// Missing entries fall back to closed and the Note icon; missing State and StateModel
			// stay null.
			_open = pdh.GetBool("Open", c_DefOpen);
			_icon = pdh.GetEnum("Name", c_DefIcon);
			_state = pdh.GetString("State", null);
			_stateModel = pdh.GetString("StateModel", null);
		}

		internal override string GetPdfType()
		{
			return "Text";
		}

		/// <summary>
		/// Any icon value missing from this map is drawn as TextNote by Draw.
		/// </summary>
		private static readonly Dictionary<TextAnnotationIcon, PdfIcon> s_Icons = new Dictionary<TextAnnotationIcon, PdfIcon>()
		{
			{ TextAnnotationIcon.Comment, PdfIcon.Comment },
			{ TextAnnotationIcon.Help, PdfIcon.Help },
			{ TextAnnotationIcon.Insert, PdfIcon.InsertText },
			{ TextAnnotationIcon.Key, PdfIcon.Key },
			{ TextAnnotationIcon.NewParagraph, PdfIcon.NewParagraph },
			{ TextAnnotationIcon.Note, PdfIcon.TextNote },
			{ TextAnnotationIcon.Paragraph, PdfIcon.Paragraph }
		};

		private protected override Color GetDefColor()
		{
			return Color.Transparent;
		}

		internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
		{
			if (!s_Icons.TryGetValue(_icon, out PdfIcon icon))
			{
				icon = PdfIcon.TextNote;
			}
			// Only the Rect origin goes through the matrix; width and height come from the icon,
			// so the glyph keeps a fixed size however large Rect is, consistent with
			// DrawUsePageZoom and DrawUsePageRotate returning false.
			var p = GrapeCity.Documents.Drawing.Extensions.Transform(m, Rect.X, Rect.Y);
			var r = new RectangleF(p.X, p.Y, icon.Width, icon.Height);
			icon.Draw(graphics, r, Color.Black, Color, Opacity);
		}

		internal override bool DrawUsePageRotate => false;

		internal override bool DrawUsePageZoom => false;

		private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(MarkupAnnotation.s_KnownProps)
		{
			"Open",
			"Name",
			"State",
			"StateModel"
		};

		#endregion

		#region Object Model

		internal const bool c_DefOpen = false;

		/// <summary>
		/// Open, Icon, State and StateModel change only the field and raise no notification, unlike
		/// the appearance-affecting setters of other annotations.
		/// </summary>
		public bool Open
		{
			get
			{
				return _open;
			}
			set
			{
				if (_open == value)
				{
					return;
				}
				_open = value;
			}
		}
		private bool _open = c_DefOpen;

		internal const TextAnnotationIcon c_DefIcon = TextAnnotationIcon.Note;

		public TextAnnotationIcon Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				if (_icon == value)
				{
					return;
				}
				_icon = value;
			}
		}
		private TextAnnotationIcon _icon = c_DefIcon;

		public string State
		{
			get
			{
				return _state;
			}
			set
			{
				if (_state == value)
				{
					return;
				}
				_state = value;
			}
		}
		private string _state;

		public string StateModel
		{
			get
			{
				return _stateModel;
			}
			set
			{
				if (_stateModel == value)
				{
					return;
				}
				_stateModel = value;
			}
		}
		private string _stateModel;

		#endregion Object Model
	}
}

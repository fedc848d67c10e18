using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Util.DX;
using C1.Util.DX.Direct2D;
using C1.Win.FlexReport.FlexDesigner;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// The designer control: shows the report's subsections as bands with their fields as bricks,
	/// selects them with the mouse and edits them through the clipboard.
	/// </summary>
	public partial class C1FlexReportDesigner
	{
		#region fields

		private readonly List<Band> _bands = new List<Band>();
		private readonly Selector _selector = new Selector();
		private readonly SolidColorBrush _solidBrush = new SolidColorBrush(Color.Black);
		private readonly ClipboardHandler _clipboard;
		private C1FlexReport _report;
		private float _zoomFactor = 1f;
		private PointF _tlOffset = PointF.Empty;
		/// <summary>
		/// Indices into _bands for the band and brick under the mouse. Any rebuild of _bands must
		/// reset it, because the old indices would point into the new list.
		/// </summary>
		private HitTestInfo _mouseHTI = HitTestInfo.None;
		private CaptionsVisibility _captionsVisibility = CaptionsVisibility.All;

		/// <summary>The band and brick under a point; -1 where there is none.</summary>
		private struct HitTestInfo
		{
			public int BandIdx, BrickIdx;

			public static readonly HitTestInfo None = new HitTestInfo { BandIdx = -1, BrickIdx = -1 };
		}

		#endregion

		/// <summary>
		/// CaptionFont is set here because UpdateFromReport reads its height for every caption
		/// strip.
		/// </summary>
		public C1FlexReportDesigner()
		{
			Theme = new DesignerTheme();
			CaptionFont = new Font("Arial", 8f);
			HightlightSectionUnderMouse = HighlightBrickUnderMouse = HighlightBandUnderMouse = true;
			_clipboard = new ClipboardHandler(this);
		}

		#region properties

		/// <summary>Gets or sets the report being designed.</summary>
		public C1FlexReport Report
		{
			get { return _report; }
			set
			{
				_report = value;
				// The selection is cleared before the rebuild because its ids refer to subsections
				// and fields of the previous report.
				_selector.Clear();
				UpdateFromReport();
			}
		}

		public DesignerTheme Theme { get; private set; }

		public Font CaptionFont { get; private set; }

		public List<Band> Bands
		{
			get { return _bands; }
		}

		public Selector Selector
		{
			get { return _selector; }
		}

		public float ZoomFactor
		{
			get { return _zoomFactor; }
			set
			{
				_zoomFactor = value;
				Invalidate();
			}
		}

		public CaptionsVisibility CaptionsVisibility
		{
			get { return _captionsVisibility; }
			set
			{
				_captionsVisibility = value;
				// Each Band keeps the caption height it was built with, so changing the visibility
				// needs a rebuild.
				UpdateFromReport();
			}
		}

		public bool HightlightSectionUnderMouse { get; set; }

		public bool HighlightBrickUnderMouse { get; set; }

		public bool HighlightBandUnderMouse { get; set; }

		/// <summary>Gets the area the bands are drawn in.</summary>
		public Rectangle ContentRect
		{
			get { return ClientRectangle; }
		}

		public float ContentWidth
		{
			get { return ContentRect.Width; }
		}

		public List<FieldBase> SelectedFields
		{
			get { return _selector.SelectedItems.Where(id => id.IsBrick).Select(id => id.Field).ToList(); }
		}

		public IEnumerable<SubSection> SelectedSubSections
		{
			get { return _selector.SelectedItems.Where(id => !id.IsBrick).Select(id => id.SubSection).ToList(); }
		}

		#endregion

		#region report

		/// <summary>Builds the bands again from the report.</summary>
		public void UpdateFromReport()
		{
			_bands.Clear();
			_mouseHTI = HitTestInfo.None;
			if (_report != null)
			{
				// With a font height of 14, captions are 18 pixels tall. With
				// CaptionsVisibility.None, bands have no caption at all.
				float captionHeight = _captionsVisibility == CaptionsVisibility.All ? CaptionFont.Height + 4 : 0;
				// The report width is in twips. For example, 9000 twips / 15 gives 600 pixels at
				// zoom 1.
				float width = (float)_report.Width / Band.TwipsPerPixel;
				foreach (Section s in _report.Sections)
				{
					var bs = new BandSection(s, width);
					foreach (SubSection ss in s.SubSections)
						_bands.Add(new Band(new BandSubSection(ss, bs), captionHeight));
				}
			}
			Invalidate();
		}

		/// <summary>Keeps fields at non-negative positions and grows subsections to hold their fields.</summary>
		public void ValidateReportGeometry()
		{
			if (_report == null)
				return;
			foreach (Section s in _report.Sections)
				foreach (SubSection ss in s.SubSections)
					foreach (FieldBase f in ss.Fields)
					{
						if (f.Left < 0) f.Left = 0;
						if (f.Top < 0) f.Top = 0;
						// Top is clamped before the bottom is taken. The subsection only ever
						// grows, never shrinks.
						if (f.Top + f.Height > ss.Height) ss.Height = f.Top + f.Height;
					}
		}

		/// <summary>Removes the selected fields, and the selected subsections that are not their section's last.</summary>
		public void DeleteSelection()
		{
			foreach (BBId id in _selector.SelectedItems.ToList())
			{
				// A subsection is removed only while its section has another one, so a section
				// never loses its last subsection.
				if (id.IsBrick)
					id.SubSection.Fields.Remove(id.Field);
				else if (id.SubSection.ParentSection.SubSections.Count > 1)
					id.SubSection.ParentSection.SubSections.Remove(id.SubSection);
			}
			// Removed items would otherwise stay in the selection.
			_selector.Clear();
			UpdateFromReport();
		}

		/// <summary>Selects the field: after clearing the selection if asked, as the primary one if asked.</summary>
		public void SelectField(FieldBase field, bool clearSelection, bool primary, bool invalidate)
		{
			_selector.Select(new BBId(field.SubSection, field), clearSelection, primary);
			if (invalidate)
				Invalidate();
		}

		#endregion

		#region clipboard

		/// <summary>Cuts the selected fields to the clipboard.</summary>
		public bool Cut()
		{
			return _clipboard.Cut();
		}

		/// <summary>Copies the selected fields to the clipboard.</summary>
		public bool Copy()
		{
			return _clipboard.Copy();
		}

		/// <summary>Pastes fields from the clipboard into the subsection of the primary selection.</summary>
		public bool Paste()
		{
			return _clipboard.Paste();
		}

		/// <summary>Deletes the selection.</summary>
		public bool Delete()
		{
			return _clipboard.Delete();
		}

		#endregion

		#region rendering and mouse

		protected override void Render(DeviceContext dc)
		{
			Matrix3x2 baseTransform = Matrix3x2.Identity;
			float y = ContentRect.Top;
			// Bands stack downward. Each band starts at the sum of the zoomed heights of the bands
			// above it.
			for (int i = 0; i < _bands.Count; i++)
			{
				DrawBricks(dc, baseTransform, i, y);
				DrawBandAdornments(dc, baseTransform, i, y, this);
				y += _bands[i].GetTotalHeight(_zoomFactor);
			}
			// Resets to identity so drawing after the bands is not shifted or zoomed.
			dc.SetTransform(ref baseTransform);
		}

		private void DrawBricks(DeviceContext dc, Matrix3x2 baseTransform, int bandIndex, float yOffset)
		{
			Band bp = _bands[bandIndex];
			Matrix3x2 t = baseTransform;
			t.M31 = ContentRect.Left + _tlOffset.X;
			// The caption is not zoomed, so the body starts a fixed CaptionHeight below the band's
			// top.
			t.M32 = yOffset + bp.CaptionHeight;
			t.M11 = t.M22 = _zoomFactor;
			dc.SetTransform(ref t);
			foreach (Brick brick in bp.Bricks)
			{
				var field = brick.Field as Field;
				if (field != null)
					field.Render(dc.Graphics, brick.Bounds.ToRectangleF(), true);
				bool selected = _selector.IsSelected(new BBId(bp.SubSection.SubSection, brick.Field));
				_solidBrush.SetColor(selected ? Theme.SelectedBrickBorderColor : Theme.BrickBorderColor);
				// The stroke width is divided by the zoom so the border stays one screen pixel
				// wide. At zoom 2 it is 0.5 units.
				dc.DrawRectangle(brick.Bounds, _solidBrush, 1f / _zoomFactor);
			}
		}

		private HitTestInfo HitTest(Point pt)
		{
			float y = ContentRect.Top;
			for (int i = 0; i < _bands.Count; i++)
			{
				Band bp = _bands[i];
				float h = bp.GetTotalHeight(_zoomFactor);
				if (pt.Y >= y && pt.Y < y + h)
				{
					// This inverts the transform set in DrawBricks. For example, at zoom 2 with no
					// offset, a point 100 pixels right of the content gives bx 50.
					float bx = (pt.X - ContentRect.Left - _tlOffset.X) / _zoomFactor;
					// Over the caption, by is negative, so no brick matches and only the band is
					// hit.
					float by = (pt.Y - y - bp.CaptionHeight) / _zoomFactor;
					// Later bricks are drawn on top, so the last match is the topmost brick where
					// bricks overlap.
					int brick = bp.Bricks.FindLastIndex(b => bx >= b.Bounds.Left && bx < b.Bounds.Right && by >= b.Bounds.Top && by < b.Bounds.Bottom);
					return new HitTestInfo { BandIdx = i, BrickIdx = brick };
				}
				y += h;
			}
			return HitTestInfo.None;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			HitTestInfo hti = HitTest(e.Location);
			// Repaints only when the band or brick under the mouse changes, not on every move.
			if (hti.BandIdx != _mouseHTI.BandIdx || hti.BrickIdx != _mouseHTI.BrickIdx)
			{
				_mouseHTI = hti;
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			HitTestInfo hti = HitTest(e.Location);
			// With Ctrl held, the click adds to the selection instead of replacing it. The clicked
			// item becomes primary either way.
			bool add = (ModifierKeys & Keys.Control) != 0;
			if (hti.BrickIdx >= 0)
				SelectField(_bands[hti.BandIdx].Bricks[hti.BrickIdx].Field, !add, true, true);
			else if (hti.BandIdx >= 0)
			{
				_selector.Select(_bands[hti.BandIdx].Id, !add, true);
				Invalidate();
			}
		}

		#endregion
	}
}

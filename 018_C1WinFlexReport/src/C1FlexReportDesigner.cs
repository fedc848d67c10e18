/*
 * Draws the per-band adornments of the report designer surface and moves report fields between the
 * designer and the Windows clipboard. DrawBandAdornments repositions the device context for each
 * band's caption and body, then paints the caption, a veil over hidden bands, page edges and
 * mouse-hover highlights, recoloring the shared _solidBrush before each draw. ClipboardHandler
 * reads the designer's selection to decide which of cut, copy, paste and delete are allowed. It
 * serializes the selected fields through FieldsHolder into XML bytes under a custom clipboard
 * format. On paste it rebuilds the fields into the subsection of the primary selection.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using C1.Util.DX;
using C1.Util.DX.DirectWrite;
using C1.Util.DX.Direct2D;
using C1.Win.FlexReport.FlexDesigner;
using System.Drawing.Printing;

namespace C1.Win.FlexReport
{
  /// <summary>
  /// Represents the flexible UI control for editing reports created with the C1FlexReport component.
  /// </summary>
  public partial class C1FlexReportDesigner : DxControlBase, IRenderResourcesProvider
  {
    /// <summary>
    /// Paints one band at vertical offset yOffset. When the mouse is over another band of the same
    /// section owner and all captions are visible, this band's caption is highlighted too, so a
    /// whole section lights up together.
    /// </summary>
    private void DrawBandAdornments(DeviceContext dc, Matrix3x2 baseTransform, int bandIndex, float yOffset, IRenderResourcesProvider irrp)
    {
      Band bp = _bands[bandIndex];

      // transform to the band's caption beginning
      Matrix3x2 captionTransform = baseTransform;
      // Only the translation terms are replaced, so the base scale and rotation carry over to the
      // caption drawing.
      captionTransform.M31 = this.ContentRect.Left;
      captionTransform.M32 = yOffset;
      dc.SetTransform(ref captionTransform);

      // draw band caption
      bp.Caption.Draw(dc, this, bp, _selector.IsSectionSelected(bp.Id));

      // veil invisible band/section
      if (!bp.SubSection.SubSection.Visible || !bp.SubSection.Owner.Section.Visible)
      {
        // The body transform is not yet zoom-scaled, so the veil height multiplies BodyHeight by
        // the zoom itself and starts just below the caption.
        _solidBrush.SetColor(Theme.InvisibleBandVeilColor);
        dc.FillRectangle(new RectF(
          0.0f, bp.CaptionHeight,
          this.ContentRect.Width, bp.BodyHeight * _zoomFactor),
          _solidBrush);
      }

      // translate to band's body (assuming top-left page offset)
      Matrix3x2 newTransform = baseTransform;
      // The body origin is shifted by the horizontal page offset, so page-edge lines line up with
      // the page rather than the content area.
      newTransform.M31 = this.ContentRect.Left + _tlOffset.X;
      newTransform.M32 = yOffset + bp.CaptionHeight;
      dc.SetTransform(ref newTransform);

      // physical page edges
      float pageWidth = bp.SubSection.Owner.Width * _zoomFactor;
      // Both edge values are in zoomed device units because this transform has no zoom scale.
      float pageHeight = bp.BodyHeight * _zoomFactor;

      _solidBrush.SetColor(Theme.RightPageEdgeColor);
      // The right page edge is drawn for every band, and the bottom edge only once after the last
      // band.
      dc.DrawLine(new Point2F(pageWidth, 0.0f), new Point2F(pageWidth, pageHeight), _solidBrush);

      // draw physical page bottom edge below the last band
      if (bandIndex == _bands.Count - 1)
        dc.DrawLine(new Point2F(0.0f, pageHeight), new Point2F(pageWidth, pageHeight), _solidBrush);

      // draw hilites under mouse
      if (bandIndex == _mouseHTI.BandIdx)
      {
        // caption highlighting
        if (this.HightlightSectionUnderMouse)
          this.HighlightBandCaption(dc, captionTransform, bandIndex);

        // A brick index below zero means the hit is on the band itself, not on one of its bricks.
        if (_mouseHTI.BrickIdx >= 0)
        {
          if (this.HighlightBrickUnderMouse)
          {
            // This transform also sets M11/M22 to the zoom, so brick bounds can be used in
            // unzoomed report units; any base scale in those terms is replaced.
            newTransform = baseTransform;
            newTransform.M31 = this.ContentRect.Left + _tlOffset.X;
            newTransform.M32 = yOffset + bp.CaptionHeight;
            newTransform.M11 = _zoomFactor;
            newTransform.M22 = _zoomFactor;
            dc.SetTransform(ref newTransform);
            _solidBrush.SetColor(Theme.BrickUnderMouseFillColor);
            dc.FillRectangle(bp.Bricks[_mouseHTI.BrickIdx].Bounds, _solidBrush);
            _solidBrush.SetColor(Theme.BrickUnderMouseBorderColor);
            // A stroke of 1/zoom keeps the border one device unit wide after scaling; at zoom 2 it
            // is 0.5.
            dc.DrawRectangle(bp.Bricks[_mouseHTI.BrickIdx].Bounds, _solidBrush, 1.0f / _zoomFactor);
          }
        }
        else if (this.HighlightBandUnderMouse)
        {
          // The bottom-line y comes from the band's total height at the current zoom, measured
          // from the body origin.
          float y = bp.GetTotalHeight(_zoomFactor);

          _solidBrush.SetColor(Theme.BandUnderMouseBottomColor);
          dc.DrawLine(new Point2F(0.0f, y), new Point2F(this.ContentWidth, y), _solidBrush, 3.0f);
        }
      }
      else if (_mouseHTI.BandIdx >= 0 && this.HightlightSectionUnderMouse && _captionsVisibility == CaptionsVisibility.All &&
               ReferenceEquals(_bands[_mouseHTI.BandIdx].SubSection.Owner, bp.SubSection.Owner))
        this.HighlightBandCaption(dc, captionTransform, bandIndex);
    }

    /// <summary>
    /// Fills the full content width of the caption strip, using the caption transform passed in
    /// rather than the current one.
    /// </summary>
    private void HighlightBandCaption(DeviceContext dc, Matrix3x2 bandCaptionTransform, int bandIndex)
    {
      dc.SetTransform(ref bandCaptionTransform);
      _solidBrush.SetColor(Theme.BandCaptionUnderMouseFill);
      RectF r = new RectF(this.ContentRect.Width, _bands[bandIndex].CaptionHeight);
      dc.FillRectangle(r, _solidBrush);
    }

    #region Vertical Ruler

    /// <summary>
    /// Pairs for ruler ticks; the imperial table has five entries and the metric one three, each
    /// ordered by falling first value.
    /// </summary>
    static readonly Tuple<int, float>[] s_rulerMarksImperial = new Tuple<int, float>[] {
        new Tuple<int,float>(16, 0), new Tuple<int,float>(8, 8), new Tuple<int,float>(4, 6), new Tuple<int,float>(2, 4), new Tuple<int,float>(1, 2)};
    static readonly Tuple<int, float>[] s_rulerMarksMetric = new Tuple<int, float>[] {
        new Tuple<int,float>(10, 0), new Tuple<int,float>(5, 8), new Tuple<int,float>(1, 4)};

    #endregion

  }

  /// <summary>
  /// Owned by a designer, and every check reads that designer's live selection, so results change
  /// as the selection does.
  /// </summary>
  internal class ClipboardHandler
  {
    private C1FlexReportDesigner _owner;
    /// <summary>
    /// Custom clipboard format name; Copy and Paste must use the same one.
    /// </summary>
    const string _clipFormat = "cfC1FlexFields";

    internal ClipboardHandler(C1FlexReportDesigner owner)
    {
      _owner = owner;
    }

    /// <summary>
    /// Null when the primary selection cannot be resolved to a band and brick, which disables
    /// pasting.
    /// </summary>
    private SubSection PasteTarget
    {
      get
      {
        BBId curBBId = _owner.Selector.PrimarySelection;

        int bandIdx;
        int brickIdx;

        if (!curBBId.FindBandBrick(_owner, out bandIdx, out brickIdx))
        {
          return null;
        }

        return _owner.Bands[bandIdx].SubSection.SubSection;
      }
    }

    /// <summary>
    /// Only the first selected item is checked, and it must be a brick.
    /// </summary>
    public bool CanCut
    {
      get
      {
        if (_owner.Selector.SelectedItemsCount == 0) { return false; }
        BBId bbId = _owner.Selector.SelectedItems.First();
        return bbId.IsBrick;
      }
    }

    /// <summary>
    /// Deleting is refused if any selected subsection is the only one left in its section.
    /// </summary>
    public bool CanDelete
    {
      get
      {
        if (_owner.Selector.SelectedItemsCount == 0) { return false; }

        foreach (SubSection ss in _owner.SelectedSubSections)
        {
          if (ss.ParentSection.SubSections.Count == 1)
            return false;
        }

        return true;
      }
    }

    public bool CanPaste
    {
      get
      {
        if (PasteTarget == null)
        {
          return false;
        }

        // Clipboard access can throw, for instance while another process holds the clipboard, so
        // any failure is treated as nothing to paste.
        try
        {
          IDataObject data = Clipboard.GetDataObject();
          return data.GetDataPresent(_clipFormat);
        }
        catch
        {
          return false;
        }
      }
    }

    public bool CanCopy
    {
      get
      {
        return _owner.SelectedFields.Count > 0;
      }
    }

    public bool Cut()
    {
      // Cut needs both permissions, so the clipboard is never filled when the delete would be
      // refused.
      if (!CanCut || !CanDelete) return false;

      Copy();
      Delete();

      return true;
    }

    public bool Copy()
    {
      if (!CanCopy) return false;

      var fields = new FieldsHolder();
      fields.Fields = new List<FieldBase>();
      fields.Fields.AddRange(_owner.SelectedFields);

      byte[] bytes = null;

      using (var memoryStream = new System.IO.MemoryStream())
      {
        fields.Serialize(memoryStream);
        bytes = memoryStream.ToArray();
      }

      // Passing true asks the clipboard to keep the data after the application exits.
      Clipboard.SetDataObject(new DataObject(DataFormats.GetFormat(_clipFormat).Name, bytes), true);

      return true;
    }

    public bool Delete()
    {
      if (!CanDelete) return false;

      _owner.DeleteSelection();
      return true;
    }

    public bool Paste()
    {
      if (!CanPaste) return false;
      IDataObject data = Clipboard.GetDataObject();
      // Data of another type under this format yields null and stops the paste.
      var stream = data.GetData(_clipFormat) as byte[];

      if (stream == null) return false;

      // A pasted field whose rounded rectangle equals an existing one moves 0.1 * 1440 = 144 units
      // right and down, then is rechecked against the remaining fields in order.
      Action<FieldBase, SubSection> resolvePasteEqualPosition = (f_, s_) =>
      {
        var fr = f_.Bounds.ToRectangle();

        foreach (FieldBase fb in s_.Fields)
        {
          System.Drawing.Rectangle r2 = fb.Bounds.ToRectangle();

          // adjust the paste rectangle if another field 
          // exists in the expected bounds
          if (fr == r2)
          {
            f_.Left += 0.1 * 1440;
            f_.Top += 0.1 * 1440;
            fr = f_.Bounds.ToRectangle();
          }
        }
      };

      FieldsHolder fields = new FieldsHolder();

      using (var memoryStream = new System.IO.MemoryStream(stream))
      {
        fields.Deserialize(memoryStream);
      }

      // Not null here, since CanPaste already checked PasteTarget.
      var ss = PasteTarget;
      var report = ss.ParentReport;

      if (report == null)
      {
        return false;
      }

      var toSelect = new List<FieldBase>();

      foreach (FieldBase f in fields.Fields)
      {
        resolvePasteEqualPosition(f, ss);
        // Names are made unique against the whole report before each field joins the subsection.
        f.Name = DesignerUtil.MakeUniqueFieldName(report, f.Name, true);
        toSelect.Add(ss.Fields.Add(f));
      }

      // Geometry and designer bands are refreshed before selection, so the new fields can be found
      // when selected.
      _owner.ValidateReportGeometry();
      _owner.UpdateFromReport();

      bool first = true;

      foreach (FieldBase f in toSelect)
      {
        // Only the first pasted field is selected with true for the first two arguments; the rest
        // pass false.
        _owner.SelectField(f, first, first, true);
        first = false;
      }

      return true;
    }
  }

  public class FieldsHolder : C1.Win.Document.Serialization.IC1Serializable
  {
    public List<FieldBase> Fields { get; set; }

    public void Serialize(Stream stream)
    {
      // XmlTextWriter.Close also closes the stream; Copy still works because MemoryStream.ToArray
      // is valid after closing.
      var xtw = new System.Xml.XmlTextWriter(stream, Encoding.UTF8);
      var ser = new C1.Win.FlexReport.Serialization.C1ReportSerializer();
      // Subreports and images are not embedded, keeping the clipboard payload to field
      // definitions.
      ser.EmbedSubReports = false;
      ser.EmbedImages = false;
      ser.Serialize(xtw, this, "Root");
      xtw.Close();
    }

    public void Deserialize(Stream stream)
    {
      // A fresh list is created so the reader below fills it instead of adding to old fields.
      this.Fields = new List<FieldBase>();

      var doc = C1.Win.Document.Serialization.XDocumentWrapper.FromStream(stream);
      var ser = new C1.Win.FlexReport.Serialization.C1ReportSerializer();
      ser.Deserialize(doc.Root.GetFirstChild(), this);
    }

    #region IC1Serializable

    void C1.Win.Document.Serialization.IC1Serializable.Serialize(C1.Win.Document.Serialization.C1WriterBase writer)
    {
      writer.WriteCollection("Fields", this.Fields, false, false, false, true);
    }

    void C1.Win.Document.Serialization.IC1Serializable.Deserialize(C1.Win.Document.Serialization.C1ReaderBase reader)
    {
      // Nothing is read when no property is present, leaving Fields empty.
      if (!reader.ReadProp())
        return;

      reader.ReadCollection(this.Fields, null);
    }

    void C1.Win.Document.Serialization.IC1Serializable.ReadProp(C1.Win.Document.Serialization.C1ReaderBase reader)
    {
    }

    #endregion
  }
}

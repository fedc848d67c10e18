/*
 * Draws highlight, underline, strikeout and squiggly text markups over a list of quadrilaterals.
 * Area is an observable collection whose changes, like a MarkupType change, signal that the
 * appearance must be regenerated. Read and UpdateCoords detach that handler while they rewrite the
 * collection, so loading and coordinate conversion raise no notifications. Draw measures each
 * quadrilateral into a size and a transform, then draws a line, a zigzag or a rounded fill
 * depending on the type. The PDF subtype written for the annotation is the MarkupType name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Util;
using GrapeCity.Documents.Pdf.Spec;
using C1.Win.Document;
using C1.Win.Document.Util;
using System.Numerics;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;

using FigureEnd = GrapeCity.Documents.Drawing.FigureEnd;
using FillMode = GrapeCity.Documents.Drawing.FillMode;

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal class TextMarkupAnnotation : MarkupAnnotation
	{
		#region Non-public

		internal override HashSet<string> GetKnownProps()
		{
			return s_KnownProps;
		}

		internal override void Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			base.Read(doc, pdh);
			// Detached so that filling Area from QuadPoints does not flag the appearance as
			// changed; it is re-attached right after.
			_area.CollectionChanged -= OnAreaChanged;
			ReadQuadPoints(pdh, "QuadPoints", _area);
			_area.CollectionChanged += OnAreaChanged;
		}

		internal override void UpdateCoords()
		{
			base.UpdateCoords();
			_area.CollectionChanged -= OnAreaChanged;
			// Each quadrilateral is replaced in place through Convert; with the handler attached,
			// every replacement would raise its own notification.
			for (var i = 0; i < _area.Count; i++)
			{
				_area[i] = Convert(_area[i]);
			}
			_area.CollectionChanged += OnAreaChanged;
		}

		private void OnAreaChanged(object sender, EventArgs e)
		{
			OnPropertyAffectingAppearanceChanged();
		}

		internal override string GetPdfType()
		{
			// The enum name is the subtype; for example, StrikeOut is written as StrikeOut, so
			// member names must match PDF subtype names.
			return _markupType.ToString();
		}

		private protected override Color GetDefColor()
		{
			return Color.Transparent;
		}

		internal override void Draw(C1Graphics graphics, Matrix3x2 m, Matrix3x2 mNoRotate)
		{
			var color = Color;
			// If the colour resulting from Color and Opacity is not visible, nothing is drawn at
			// all.
			color = PdfUtil.GetColor(Opacity, color);
			if (!color.IsVisible())
			{
				return;
			}
			// Saved here and restored after the loop, because each quadrilateral replaces the
			// transform with its own a times m.
			var transform = graphics.Transform;
			int n = _area.Count;
			for (int i = 0; i < n; i++)
			{
				PdfUtil.MeasureQuadrilateral(_area[i], out var p, out var s, out var t, out var a);
				// In this frame the quadrilateral's box spans -s.Width/2 to s.Width/2 and
				// -s.Height/2 to s.Height/2 around the origin.
				graphics.SetTransform(Matrix3x2.Multiply(a, m));
				switch (_markupType)
				{
					case TextMarkupType.StrikeOut:
						{
							// Line sits 0.1 of the height past the centre; with a height of 10, y
							// is 1 and the pen is 0.88 wide.
							float y = s.Height * 0.6f - s.Height / 2;
							float width = s.Height * 0.088f;
							graphics.DrawLine(-s.Width / 2, y, s.Width / 2, y, color, width, DashStyle.Solid);
						}
						break;
					case TextMarkupType.Underline:
						{
							// Line sits 0.35 of the height past the centre; with a height of 10, y
							// is 3.5 and the pen is 0.88 wide.
							float y = s.Height * 0.85f - s.Height / 2;
							float width = s.Height * 0.088f;
							graphics.DrawLine(-s.Width / 2, y, s.Width / 2, y, color, width, DashStyle.Solid);
						}
						break;
					case TextMarkupType.Squiggly:
						// Clipping to the box trims the last zigzag segment, which can overshoot
						// the right edge.
						using (var cr = graphics.CreateClipRegion(new RectangleF(-s.Width / 2, -s.Height / 2, s.Width, s.Height)))
						{
							graphics.PushClip(cr);
							// With a height of 20, delta is 1 and each step is 2.5. y starts at
							// 9.5 and alternates 7, 9.5, 7, giving a zigzag of amplitude 2.5 drawn
							// with a 1-wide pen.
							float delta = s.Height * 0.05f;
							float x = delta * 2.5f, x0 = -s.Width / 2, y = s.Height / 2 - delta / 2;
							int sign = -1;
							using (var path = graphics.CreatePath())
							{
								path.BeginFigure(new PointF(x0, y));
								do
								{
									x0 += x;
									y += sign * x;
									sign = -sign;
									path.AddLine(new PointF(x0, y));
								} while (x > 0 && x0 < s.Width / 2);
								path.EndFigure(FigureEnd.Open);
								graphics.DrawPath(path, color, delta, DashStyle.Solid);
							}
							graphics.PopClip(cr);
						}
						break;
					default:
						using (var path = graphics.CreatePath())
						{
							// Each end bulges out through a quadratic curve whose control point
							// lies h/2 past the edge. With a box height of 20, h is 10 and the
							// curve peaks h/4 = 2.5 beyond the edge.
							float w = s.Width / 2;
							float h = s.Height / 2;
							path.BeginFigure(new PointF(-w, h));
							path.AddQuadraticBezier(new PointF(-w - h / 2, 0), new PointF(-w, -h));
							path.AddLine(new PointF(w, -h));
							path.AddQuadraticBezier(new PointF(w + h / 2, 0), new PointF(w, h));
							path.EndFigure(FigureEnd.Closed);
							path.Close();
							graphics.FillPath(path, color);
						}
						break;
				}
			}
			graphics.Transform = transform;
		}

		/// <summary>
		/// Defines whether to draw this annotation over or under page content.
		/// </summary>
		internal override bool DrawOverPageContent
		{
			get
			{
				// Only a fully opaque Highlight is drawn under page content, where its solid fill
				// cannot cover the text; every other case is drawn over.
				return m_Opacity < 1 || _markupType != TextMarkupType.Highlight;
			}
		}

		private protected static readonly HashSet<string> s_KnownProps = new HashSet<string>(MarkupAnnotation.s_KnownProps)
		{
			"QuadPoints"
		};

		#endregion

		#region Object Model

		public TextMarkupType MarkupType
		{
			get
			{
				return _markupType;
			}
			set
			{
				if (_markupType == value)
				{
					return;
				}
				_markupType = value;
				OnPropertyAffectingAppearanceChanged();
			}
		}
		private TextMarkupType _markupType;

		/// <summary>
		/// The handler is attached from the start; Read and UpdateCoords detach and re-attach it
		/// around their bulk rewrites.
		/// </summary>
		public TextMarkupAnnotation()
		{
			_area = new ObservableCollection<Quadrilateral>();
			_area.CollectionChanged += OnAreaChanged;
		}

		public TextMarkupAnnotation(TextMarkupType markupType) : this()
		{
			// Set on the field directly, so constructing with a type raises no appearance-change
			// notification.
			_markupType = markupType;
		}

		public ObservableCollection<Quadrilateral> Area
		{
			get
			{
				return _area;
			}
		}
		private ObservableCollection<Quadrilateral> _area;

		#endregion Object Model
	}
}

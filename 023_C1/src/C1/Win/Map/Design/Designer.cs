/*
 * Design-time support for the map control: smart-tag verbs reset the style, import a vector file
 * as a new layer, or show the about box, and a dashed outline is drawn around the control. An
 * import reads a shapefile or KML file into geometry records. Each record becomes a placemark,
 * polygon or polyline item that holds its geometry as base64 little-endian WKB. The items go into
 * one new vector layer, which is added inside component-change notifications.
 */
namespace C1.Win.Map.Design
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Linq;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.Windows.Forms.Design.Behavior;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Design;
	using System.IO;
	using C1.Win.Map.Localization;
	using C1.FlexMap;

	/// <summary>
	/// Provides design-time support for the <see cref="C1Map"/> control.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Designer: ControlDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			Verbs.Add(new DesignerVerb(DesignStrings.ResetToDefaultStyle, new EventHandler(ResetToDefaultStyle)));
			Verbs.Add(new DesignerVerb(DesignStrings.LoadVectorFile, new EventHandler(LoadVectorFile)));
			Verbs.Add(new DesignerVerb(DesignStrings.AboutMap, new EventHandler(ShowAboutBox)));
		}

		/// <summary>
		/// Initializes the control with default values.
		/// </summary>
		/// <param name="defaultValues">A dictionary of the default property values.</param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			base.InitializeNewComponent(defaultValues);
			// A newly dropped map gets the default style; unlike the reset verb, this call is not
			// wrapped in change notifications.
			var c1Map = Component as C1Map;
			if (c1Map != null) {
				c1Map.ResetToDefaultStyle();
			}
		}

		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			base.OnPaintAdornments(pe);
			DrawBorder(pe.Graphics);
		}

		private void DrawBorder(Graphics graphics)
		{
			// Draws a dashed-line border in a color that contrasts with the background.
			Color baseColor = Control.BackColor;
			// Dark backgrounds (brightness below 0.5) get a lighter border and others a darker
			// one, so the outline stays visible.
			Color adjColor = baseColor.GetBrightness() < 0.5 ? ControlPaint.Light(baseColor) : ControlPaint.Dark(baseColor);
			Rectangle rect = Control.ClientRectangle;
			// DrawRectangle covers Width+1 by Height+1 pixels, so shrinking by one keeps the edges
			// inside; a 100x50 client area gives lines at x=0, x=99, y=0 and y=49.
			rect.Width--;
			rect.Height--;

			using (Pen pen = new Pen(adjColor)) {
				pen.DashStyle = DashStyle.Dash;
				graphics.DrawRectangle(pen, rect);
			}
		}

		private void ShowAboutBox(object sender, EventArgs e)
		{
			var c1Map = Component as C1Map;
			if (c1Map != null) {
				c1Map.ShowAboutBox();
			}
		}

		private void ResetToDefaultStyle(object sender, EventArgs e)
		{
			var c1Map = Component as C1Map;
			if (c1Map != null) {
				// Reports the modification to the designer's change service; a null member means
				// the component as a whole changed.
				this.RaiseComponentChanging(null);
				c1Map.ResetToDefaultStyle();
				this.RaiseComponentChanged(null, null, null);
			}
		}

		private void LoadVectorFile(object sender, EventArgs e)
		{
			var c1Map = Component as C1Map;
			if (c1Map == null) {
				return;
			}

			var dlg = new OpenFileDialog();
			dlg.Filter = DesignStrings.VectorFileFilter;
			if (dlg.ShowDialog() == DialogResult.OK) {
				var path = dlg.FileName;
				IEnumerable<VectorItem> items;
				try {
					// The extension test is case-insensitive, and any non-.shp file is read as
					// KML; a load failure shows the full exception text and adds nothing to the
					// map.
					items = dlg.FileName.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ? LoadShpFile(path) : LoadKmlFile(path);
				} catch (Exception ex) {
					MessageBox.Show(ex.ToString(), DesignStrings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// The layer is named after the file, e.g. roads.shp gives a layer named roads.shp.
				var layer = new VectorLayer() { Name = Path.GetFileName(path) };
				foreach (VectorItem item in items) {
					layer.Items.Add(item);
				}

				RaiseComponentChanging(null);
				c1Map.Layers.Add(layer);
				RaiseComponentChanged(null, null, null);
			}
		}

		private IEnumerable<VectorItem> LoadShpFile(string filePath)
		{
			using (var shpStream = File.OpenRead(filePath)) {
				// The attribute file has the same base name (roads.shp → roads.dbf); if it cannot
				// be opened, null is passed and the shapes are read without it.
				var dbfPath = Path.ChangeExtension(filePath, ".dbf");
				Stream dbfStream;
				try {
					dbfStream = File.OpenRead(dbfPath);
				} catch {
					dbfStream = null;
				}
				try {
					return ShapeReader.Read(shpStream, dbfStream).Select(CreateVector);
				} finally {
					if (dbfStream != null) {
						dbfStream.Dispose();
					}
				}
			}
		}

		private IEnumerable<VectorItem> LoadKmlFile(string filePath)
		{
			using (var stream = File.OpenRead(filePath)) {
				return KmlReader.Read(stream).Select(record => {
					var item = CreateVector(record);

					if (item != null) {
						// Colors are applied only when non-empty, and the name goes to Tag and,
						// for placemarks, also to the marker caption.
						var strokeColor = record.Data["style-strokecolor"] as string;
						var fillColor = record.Data["style-fillcolor"] as string;

						if (!string.IsNullOrEmpty(strokeColor)) {
							item.Style.Stroke.Color = GetKmlStyleColor(strokeColor);
						}
						if (!string.IsNullOrEmpty(fillColor)) {
							item.Style.BackColor = GetKmlStyleColor(fillColor);
						}

						var name = record.Data["name"] as string;
						item.Tag = name;

						if (item.Type == VectorItemType.Placemark) {
							((VectorPlacemark)item).Marker.Caption = name;
						}
					}

					return item;
				});
			}
		}

		private VectorItem CreateVector(GeoGeometryRecord record)
		{
			VectorItem item;
			// Multi- geometries map to the same item type as their single form; any other geometry
			// type gives null.
			switch (record.Geometry.Type) {
				case GeoGeometryType.Point:
				case GeoGeometryType.MultiPoint:
					item = new VectorPlacemark();
					break;
				case GeoGeometryType.Polygon:
				case GeoGeometryType.MultiPolygon:
					item = new VectorPolygon();
					break;
				case GeoGeometryType.LineString:
				case GeoGeometryType.MultiLineString:
					item = new VectorPolyline();
					break;
				default:
					return null;
			}

			item.GeometryData = WkCoder.ToBase64String(record.Geometry, WkCoder.WkbByteOrder.LittleEndian);

			return item;
		}

		private Color GetKmlStyleColor(string s)
		{
			if (string.IsNullOrEmpty(s)) {
				return Color.Empty;
			}
			uint pack;
			if (!uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out pack)) {
				return Color.Empty;
			}
			// KML colors are hex in aabbggrr order, so bits 16–23 are blue and bits 0–7 red
			// despite the variable names. For example, 'ff0000ff' gives a=255 and low byte 0xFF,
			// which is opaque red; empty or non-hex strings yield Color.Empty.
			var a = (byte)((pack & 0xff000000) >> 24);
			var r = (byte)((pack & 0x00ff0000) >> 16);
			var g = (byte)((pack & 0x0000ff00) >> 8);
			var b = (byte) (pack & 0x000000ff);
			return Color.FromArgb(a, b, g, r);
		}
	}
}

namespace C1.Win.FlexReport.CustomFields
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using C1.FlexMap;
    using C1.Win.Document.Serialization;
    using C1.Win.FlexReport.CustomFields.Maps;

    /// <summary>
    /// A map custom field: the tiles of its tile source around a center at a zoom level, and the
    /// records of its layers as markers (Web Mercator projection).
    /// </summary>
    [TypeConverter(typeof(MapConverter))]
    [Description("Represents a map custom field that shows map tiles and the records of its layers.")]
    public class Map : Field
    {
        public Map()
        {
            // Zoom 1 gives a world two tiles wide and two tiles high.
            Zoom = 1;
            Layers = new List<LayerBase>();
        }

        public Maps.TileSource TileSource { get; set; }

        /// <summary>
        /// Gets or sets the tile address of the Generic tile source: {0} is the zoom level, {1} the
        /// tile column and {2} the row.
        /// </summary>
        public string GenericTileSource { get; set; }

        public double CenterLatitude { get; set; }

        public double CenterLongitude { get; set; }

        public int Zoom { get; set; }

        [Browsable(false)]
        public List<LayerBase> Layers { get; private set; }

        /// <summary>
        /// Returns null when there is no source, or for Generic with no address; the map then draws
        /// only its layers.
        /// </summary>
        internal ITileSource GetTileSource()
        {
            switch (TileSource)
            {
                case Maps.TileSource.OpenStreet:
                    return new OpenStreetMapTileSource();
                case Maps.TileSource.Generic:
                    return string.IsNullOrEmpty(GenericTileSource) ? null : new GenericSource(GenericTileSource);
                default:
                    return null;
            }
        }

        private class GenericSource : ITileSource
        {
            private readonly string _format;

            public GenericSource(string format)
            {
                _format = format;
            }

            void ITileSource.GetTile(int level, int x, int y, out string uri, out object image)
            {
                image = null;
                // The format receives the level, column and row in that order; a malformed format
                // throws FormatException.
                uri = string.Format(_format, level, x, y);
            }

            int ITileSource.TileWidth
            {
                // Generic tiles are always 256-pixel squares.
                get { return 256; }
            }

            int ITileSource.TileHeight
            {
                get { return 256; }
            }
        }

        /// <summary>The point of a location on the world map of the given size in pixels.</summary>
        private static PointF Project(double latitude, double longitude, double worldSize)
        {
            // Latitude is clamped to ±85.05112878°, where the Web Mercator world becomes square;
            // the poles themselves would project to infinity.
            double lat = Math.Max(-85.05112878, Math.Min(85.05112878, latitude)) * Math.PI / 180;
            // Longitude -180 maps to 0 and 180 to worldSize; longitude 0 on a 512-pixel world, for
            // example, maps to 256.
            double x = (longitude + 180) / 360 * worldSize;
            // Latitude 0 maps to half the world size; north lies at smaller y.
            double y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * worldSize;
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// A tile that fails to download or decode gives null and its area stays blank.
        /// </summary>
        private static Image LoadTile(string uri)
        {
            try
            {
                using (var client = new WebClient())
                using (var stream = new MemoryStream(client.DownloadData(uri)))
                using (var image = Image.FromStream(stream))
                    return new Bitmap(image);
            }
            catch (WebException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        protected override void GetRenderContent(ref string value, ref Image img, ref bool disposeImage, bool designTime)
        {
            // The field's twips are converted to pixels at 96 an inch, as for chart fields.
            var size = new Size((int)Math.Round(Width / 1440.0 * 96), (int)Math.Round(Height / 1440.0 * 96));
            if (size.Width <= 0 || size.Height <= 0)
                return;
            var bmp = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                ITileSource source = GetTileSource();
                // Without a source, 256-pixel tiles still set the world size, so layers are placed
                // the same way.
                int tileWidth = source == null ? 256 : source.TileWidth, tileHeight = source == null ? 256 : source.TileHeight;
                // This is the number of tiles per side: zoom 3 gives 8, a world of 2048 pixels
                // with 256-pixel tiles.
                int count = 1 << Zoom;
                PointF center = Project(CenterLatitude, CenterLongitude, tileWidth * (double)count);
                // left and top are the world pixel coordinates of the image's top-left corner.
                float left = center.X - size.Width / 2f, top = center.Y - size.Height / 2f;
                if (source != null)
                {
                    // Rows run from the one holding the top edge to the last one reaching the
                    // bottom edge; Floor keeps negative coordinates in the right row.
                    for (int ty = (int)Math.Floor(top / tileHeight); ty * tileHeight < top + size.Height; ty++)
                    {
                        // Rows above the north edge or below the south edge are left blank.
                        if (ty < 0 || ty >= count)
                            continue;
                        for (int tx = (int)Math.Floor(left / tileWidth); tx * tileWidth < left + size.Width; tx++)
                        {
                            string uri;
                            object image;
                            // Columns wrap around: at zoom 1, column -1 fetches column 1, so the
                            // map repeats east and west.
                            source.GetTile(Zoom, ((tx % count) + count) % count, ty, out uri, out image);
                            // The tile is disposed after drawing, including an image supplied by
                            // the source.
                            using (Image tile = image as Image ?? LoadTile(uri))
                            {
                                if (tile != null)
                                    g.DrawImage(tile, tx * tileWidth - left, ty * tileHeight - top, tileWidth, tileHeight);
                            }
                        }
                    }
                }
                // Layers draw over the tiles, in list order.
                foreach (LayerBase layer in Layers)
                    DrawLayer(g, layer, tileWidth * (double)count, left, top);
            }
            // The caller disposes the bitmap.
            img = bmp;
            disposeImage = true;
        }

        private static void DrawLayer(Graphics g, LayerBase layer, double worldSize, float left, float top)
        {
            // The scope is disposed after drawing, which closes the layer's records.
            using (LayerDataScope scope = layer.CreateDataScope())
            {
                // A layer with no data source draws nothing.
                if (scope == null)
                    return;
                DataHandler handler = scope.DataHandler;
                DataField lat = handler.Fields[layer.LatitudeField], lon = handler.Fields[layer.LongitudeField];
                // A layer whose latitude or longitude field is not found draws nothing.
                if (lat == null || lon == null)
                    return;
                using (var brush = new SolidBrush(layer.MarkerColor))
                {
                    // The fields give the record at the handler's current position, so they are
                    // read inside the loop.
                    for (handler.MoveFirst(); !handler.EOF(); handler.MoveNext())
                    {
                        // A null value converts to 0; a value that cannot convert throws.
                        PointF p = Project(Convert.ToDouble(lat.Value), Convert.ToDouble(lon.Value), worldSize);
                        // MarkerSize is the diameter; a size of 8 gives a radius of 4.
                        DrawMarker(g, brush, layer.MarkerShape, p.X - left, p.Y - top, layer.MarkerSize / 2f);
                    }
                }
            }
        }

        /// <summary>
        /// A shape not listed here draws nothing.
        /// </summary>
        private static void DrawMarker(Graphics g, Brush brush, MarkerShape shape, float x, float y, float r)
        {
            switch (shape)
            {
                case MarkerShape.Circle:
                    g.FillEllipse(brush, x - r, y - r, 2 * r, 2 * r);
                    break;
                case MarkerShape.Square:
                    g.FillRectangle(brush, x - r, y - r, 2 * r, 2 * r);
                    break;
                case MarkerShape.Triangle:
                    // The triangle points up, with its base at y + r.
                    g.FillPolygon(brush, new[] { new PointF(x, y - r), new PointF(x + r, y + r), new PointF(x - r, y + r) });
                    break;
                case MarkerShape.Diamond:
                    g.FillPolygon(brush, new[] { new PointF(x, y - r), new PointF(x + r, y), new PointF(x, y + r), new PointF(x - r, y) });
                    break;
                case MarkerShape.Star:
                    var points = new PointF[10];
                    for (int i = 0; i < 10; i++)
                    {
                        // The star has ten points, 36° apart, alternating between radius r and r /
                        // 2.5, starting straight up.
                        double a = Math.PI * i / 5 - Math.PI / 2, d = i % 2 == 0 ? r : r / 2.5;
                        points[i] = new PointF(x + (float)(d * Math.Cos(a)), y + (float)(d * Math.Sin(a)));
                    }
                    g.FillPolygon(brush, points);
                    break;
            }
        }

        #region PropsTable

        /// <summary>
        /// One table is shared by all map fields.
        /// </summary>
        private static readonly IC1PropsTable s_PropsTable = new PropsTable();

        internal override IC1PropsTable GetPropsTable()
        {
            return s_PropsTable;
        }

        /// <summary>The map's own settings after the field's; the layers, which hold their records' sources, are not written.</summary>
        private class PropsTable : FieldPropsTable<Map>
        {
            public PropsTable()
            {
                RegisterProp("TileSource", (w, o) => w.WriteEnum("TileSource", o.TileSource, Maps.TileSource.None), (r, o) => o.TileSource = r.ReadEnum<Maps.TileSource>());
                RegisterProp("GenericTileSource", (w, o) => w.WriteIfNotNullOrEmpty("GenericTileSource", o.GenericTileSource), (r, o) => o.GenericTileSource = r.ReadString());
                RegisterProp("CenterLatitude", (w, o) => w.WriteDouble("CenterLatitude", o.CenterLatitude, 0), (r, o) => o.CenterLatitude = r.ReadDouble());
                RegisterProp("CenterLongitude", (w, o) => w.WriteDouble("CenterLongitude", o.CenterLongitude, 0), (r, o) => o.CenterLongitude = r.ReadDouble());
                // Zoom is written through the double writer and truncated back to int when read.
                RegisterProp("Zoom", (w, o) => w.WriteDouble("Zoom", o.Zoom, 1), (r, o) => o.Zoom = (int)r.ReadDouble());
            }
        }

        #endregion
    }
}

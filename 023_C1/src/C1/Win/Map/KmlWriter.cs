/*
 * Converts vector items into a KML XML document. Write looks at each item and builds a Placemark
 * for placemarks, polygons and polylines, lets an optional callback replace or drop that element,
 * and places everything under one kml/Document root before writing indented XML to the stream. The
 * private Save helpers build geometry through CreatePolygon, CreatePolyline and CreateCoordinates,
 * then call SaveStyles, which turns colors into text with ColorToString. All numbers are formatted
 * with the invariant culture, so a decimal point is written whatever the thread's locale.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using C1.FlexMap;

namespace C1.Win.Map
{
    /// <summary>
    /// Provides static methods for saving vector images to KML format.
    /// </summary>
    /// <remarks>
    /// KML (Keyhole Markup Language) is an XML dialect for visualizing geographic data. It's an OpenGis standard for exchanging geospatial information.
    /// </remarks>
    public static class KmlWriter
    {
        /// <summary>
        /// Namespace used when the caller passes a null or empty namespace.
        /// </summary>
        private const string defNameSpace = "http://earth.google.com/kml/2.1";

        /// <summary>
        /// Writes a collection of vector items to a stream using namespace and create element handler.
        /// </summary>
        /// <param name="stream">Stream to export the data.</param>
        /// <param name="vectors">Items to add.</param>
        /// <param name="nsp">Namespace for export.</param>
        /// <param name="saveElementCallback">Element create handler.</param>
        public static void Write(Stream stream, IEnumerable<VectorItem> vectors, string nsp, SaveElementCallback saveElementCallback)
        {
            // A string converts implicitly to XNamespace, so every element below is created in
            // this namespace.
            XNamespace ns = string.IsNullOrEmpty(nsp) ? defNameSpace : nsp;

            //create an empty XDocument
            XDocument doc = new XDocument();
            XElement kml = new XElement(ns + "kml");
            XElement document = new XElement(ns + "Document");
            foreach (VectorItem vi in vectors)
            {
                // xel holds the single element for the item; xelCollection holds one Placemark per
                // member polygon of a multi-polygon.
                XElement xel = null;
                List<XElement> xelCollection = new List<XElement>();

                // Types are checked in order: placemark, then polygon, then polyline. Any other
                // item type leaves xel null and is written only if the callback returns an
                // element.
                var vpm = vi as VectorPlacemark;
                if (vpm != null)
                    xel = KmlWriter.SavePlacemark(vpm, ns);
                else
                {
                    var vp = vi as VectorPolygon;
                    if (vp != null)
                    {
                        // A multi-polygon with three polygons yields three separate Placemarks,
                        // each with its own copy of the item's styles.
                        if (vp.Geometry is GeoMultiPolygon)
                        {
                            foreach (var gp in (vp.Geometry as GeoMultiPolygon).Geometries)
                            {
                                xelCollection.Add(SavePolygon(vp, gp as GeoPolygon, ns));
                            }
                        }
                        else
                        {
                            xel = SavePolygon(vp, vp.Geometry as GeoPolygon, ns);
                        }
                    }
                    else
                    {
                        var vpol = vi as VectorPolyline;
                        if (vpol != null)
                            xel = SavePolyline(vpol, vpol.Geometry as GeoLineString, ns);
                    }
                }

                // The callback gets the item and the built element, which is null for
                // multi-polygons and unknown types. Its return value replaces the element, and
                // returning null leaves it out.
                if (saveElementCallback != null)
                    xel = saveElementCallback(vi, xel);

                if (xel != null)
                    document.Add(xel);

                //Add items from colection
                foreach (XElement element in xelCollection)
                {
                    document.Add(element);
                }
                
            }
            kml.Add(document);
            doc.Add(kml);

            //write xml to the stream
            using (XmlWriter xmlw = XmlWriter.Create(stream, new XmlWriterSettings() { Indent = true }))

                doc.Save(xmlw);
        }

        /// <summary>
        /// The optional name comes from Tag, and the point is written as "X,Y" with no altitude;
        /// for example, X=10.5 and Y=-3 give "10.5,-3".
        /// </summary>
        private static XElement SavePlacemark(VectorPlacemark pm, XNamespace ns)
        {
            XElement plm = new XElement(ns + "Placemark");
            //Insert a name tag if available
            if (pm.Tag != null)
                plm.Add(new XElement(ns + "name", pm.Tag));

            var coord = new XElement(ns + "coordinates", string.Format(CultureInfo.InvariantCulture, "{0},{1}", (pm.Geometry as GeoPoint).X, (pm.Geometry as GeoPoint).Y));

            var point = new XElement(ns + "Point");
            point.Add(coord);
            plm.Add(point);
            KmlWriter.SaveStyles(pm, plm, ns);
            return plm;
        }

        /// <summary>
        /// Each ring is written as its own Polygon element with an outer boundary, all inside the
        /// same Placemark.
        /// </summary>
        private static XElement SavePolygon(VectorItem vi, GeoPolygon vp, XNamespace ns)
        {
            XElement plm = new XElement(ns + "Placemark");
            foreach (var geoRing in vp.Rings)
            {
                plm.Add(KmlWriter.CreatePolygon(geoRing.Points, ns));
            }
            KmlWriter.SaveStyles(vi, plm, ns);
            return plm;
        }

        private static XElement SavePolyline(VectorPolyline vi, GeoLineString vp, XNamespace ns)
        {
            var plm = new XElement(ns + "Placemark");
            plm.Add(KmlWriter.CreatePolyline(vp.Points, ns));
            KmlWriter.SaveStyles(vi, plm, ns);
            return plm;
        }

        /// <summary>
        /// Writes a Style holding a PolyStyle with the fill color and a LineStyle with the stroke
        /// color.
        /// </summary>
        private static void SaveStyles(VectorItem vect, XElement xel, XNamespace ns)
        {
            var style = new XElement(ns + "Style");
            var fillClr = vect.Style.BackColor;
            
            style.Add(new XElement(ns + "PolyStyle", 
                new XElement(ns + "color", KmlWriter.ColorToString(fillClr))));

            var strokeClr = vect.Style.Stroke.Color;
            var strokeWdt = vect.Style.Stroke.Width;
            var lineStyle = new XElement(ns + "LineStyle");
            lineStyle.Add(new XElement(ns + "color", ColorToString(strokeClr)));

            // The width is written only when it is positive; for example, 2.5 gives "2.5" and 0
            // writes no width element.
            if (strokeWdt > 0)
                lineStyle.Add(new XElement(ns + "width", strokeWdt.ToString(CultureInfo.InvariantCulture)));

            style.Add(lineStyle);

            if (!style.IsEmpty)
                xel.Add(style);
        }

        /// <summary>
        /// Packs the color in alpha, blue, green, red order as eight hex digits. For opaque red
        /// (A=255, R=255, G=0, B=0) the int sum is negative, and its two's-complement hex is
        /// "ff0000ff".
        /// </summary>
        private static string ColorToString(Color clr)
        {
            return ((clr.A<<24) + (clr.B<<16) + (clr.G<<8) + (clr.R)).ToString("x8", CultureInfo.InvariantCulture);
        }

        private static XElement CreatePolyline(IEnumerable<GeoPoint> pts, XNamespace ns)
        {
            return new XElement(ns + "LineString", CreateCoordinates(pts, ns));
        }

        private static XElement CreatePolygon(IEnumerable<GeoPoint> pts, XNamespace ns)
        {
            var xel = new XElement(ns + "Polygon");

            xel.Add(new XElement(ns + "outerBoundaryIs", 
                new XElement(ns + "LinearRing", CreateCoordinates(pts, ns))));

            return xel;
        }

        /// <summary>
        /// Each point becomes "X,Y,0 " with zero altitude and a trailing space; for example, (1,2)
        /// and (3,4) give "1,2,0 3,4,0 ". An empty sequence gives an empty coordinates element.
        /// </summary>
        private static XElement CreateCoordinates(IEnumerable<GeoPoint> pts, XNamespace ns)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var p in pts)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},0 ", p.X, p.Y);
            }

            return new XElement(ns + "coordinates", sb.ToString());
        }
    }
}

/*
 * Builds OpenStreetMap tile addresses for FlexMap's ITileSource, returning only a URI and never an
 * image for each 256-pixel square tile.
 */
using System;
using C1.FlexMap;

namespace C1.Win.FlexReport.CustomFields.Maps
{
    public class OpenStreetMapTileSource : ITileSource
    {
        private const string UriFormat = "http://{0}.tile.openstreetmap.org/{1}/{2}/{3}.png";
        /// <summary>
        /// The environment setting that replaces UriFormat (same placeholders), for example to point
        /// at a tile server on this machine.
        /// </summary>
        internal const string UriFormatSetting = "C1_OPENSTREETMAP_URI_FORMAT";
        private readonly string[] _tilePathPrefixes = new[] { "a", "b", "c" };
        private readonly Random _rand = new Random();

        void ITileSource.GetTile(int level, int x, int y, out string uri, out object image)
        {
            image = null;
            // Next(3) yields 0 to 2, so each tile request picks one of the three prefixes at
            // random.
            string pathPrefix = _tilePathPrefixes[_rand.Next(3)];
            string format = Environment.GetEnvironmentVariable(UriFormatSetting);
            // An unset or empty setting falls back to UriFormat; prefix, level, x and y fill
            // placeholders {0} to {3} in that order.
            uri = string.Format(string.IsNullOrEmpty(format) ? UriFormat : format, pathPrefix, level, x, y);
        }

        int ITileSource.TileWidth
        {
            get { return 256; }
        }

        int ITileSource.TileHeight
        {
            get { return 256; }
        }
    }
}

using System.Drawing;

namespace C1.Win.Map
{
    /// <summary>
    /// Contains information about a part of a <see cref="Map"/> at a specified point.
    /// </summary>
    public class HitTestInfo
    {
        /// <summary>
        /// Vector hit: Layer and Vector are set, MapItem stays null.
        /// </summary>
        internal HitTestInfo(MapLayer layer, VectorItem vectorItem, Point point)
        {
            // Type tells callers which of the other properties hold a value.
            Type = HitTestType.VectorItem;
            Layer = layer;
            Vector = vectorItem;
            Point = point;
        }

        /// <summary>
        /// Map item hit: MapItem is set, Layer and Vector stay null.
        /// </summary>
        internal HitTestInfo(MapVisualItem item, Point point)
        {
            Type = HitTestType.MapItem;
            MapItem = item;
            Point = point;
        }

        /// <summary>
        /// Specifies the type of element that has been hit tested.
        /// </summary>
        public HitTestType Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="MapVisualItem"/> under test point. Available only if <see cref="Type"/> is <see cref="HitTestType.MapItem"/>.
        /// </summary>
        public MapVisualItem MapItem
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="MapLayer"/> under test point. Available only if <see cref="Type"/> is <see cref="HitTestType.VectorItem"/>.
        /// </summary>
        public MapLayer Layer
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="VectorItem"/> under test point. Available only if <see cref="Type"/> is <see cref="HitTestType.VectorItem"/>.
        /// </summary>
        public VectorItem Vector
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets original point that was hit tested.
        /// </summary>
        public Point Point
        {
            get;
            private set;
        }
    }
}

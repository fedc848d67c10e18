using C1.Win.Map.Design;
using C1.Win.Map.Localization;
using System.ComponentModel;

namespace C1.Win.Map
{
    /// <summary>
    /// Represents a map item indicating zoom level along with the division for partitioning for virtualization.
    /// </summary>
    [TypeConverter(typeof(MapSliceConveter))]
    public class MapSlice : NotifyObject
    {
        /// <summary>
        /// Values are fixed at construction; a slice cannot change after it is created.
        /// </summary>
        private readonly double _zoom;
        private readonly int _latSlices;
        private readonly int _longSlices;

        /// <summary>
        /// Initializes a new instance of the <see cref="MapSlice"/> class.
        /// </summary>
        /// <param name="zoom">Zoom value of this slice.</param>
        /// <param name="latSlices">Number of latitude divisions for this slice.</param>
        /// <param name="longSlices">Number of longitude divisions for this slice.</param>
        public MapSlice(double zoom, int latSlices, int longSlices)
        {
            _zoom = zoom;
            _latSlices = latSlices;
            _longSlices = longSlices;
        }

        /// <summary>
        /// Gets the minimum zoom of this slice.
        /// </summary>
        [C1Category("Misc"), C1Description("MapSlice.Zoom", "Gets the minimum zoom of this slice.")]
        public double Zoom
        {
            get
            {
                return _zoom;
            }
        }

        /// <summary>
        /// Gets the number of latitude divisions for this slice.
        /// </summary>
        [C1Category("Misc"), C1Description("MapSlice.LatSlices", "Gets the number of latitude divisions for this slice.")]
        public int LatSlices
        {
            get
            {
                return _latSlices;
            }
        }

        /// <summary>
        /// Gets the number of longitude divisions for this slice.
        /// </summary>
        [C1Category("Misc"), C1Description("MapSlice.LongSlices", "Gets the number of longitude divisions for this slice.")]
        public int LongSlices
        {
            get
            {
                return _longSlices;
            }
        }
    }
}

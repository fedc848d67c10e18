using System;

namespace C1.Win.Map
{
    /// <summary>
    /// Represents a collection of map slices used for defining how a virtualized layer should be divided for virtualization.
    /// </summary>
    /// <remarks>
    /// This class extends <see cref="MapCollectionBase"/>, indicating the slices by their zoom values and how the view at this zoom level should be divided 
    /// for virtualization.
    /// </remarks>
    public class MapSlicesCollection : MapCollectionBase<MapSlice>
    {
        /// <summary>
        /// Slices have no parameterless form, so the collection cannot create empty items; callers
        /// must add MapSlice instances they construct.
        /// </summary>
        internal override MapSlice CreateNew()
        {
            throw new NotSupportedException();
        }
    }
}

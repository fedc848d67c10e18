namespace C1.Win.FlexReport.CustomFields.Maps {

    /// <summary>
    /// Stock map types.
    /// </summary>
    public enum TileSource {
        /// <summary>
        /// No map.
        /// </summary>
        None,
        /// <summary>
        /// Zoomable maps of the world from Microsoft's Bing (formerly Windows Live) service, using the road map type.
        /// </summary>
        VirtualEarthRoad,
        /// <summary>
        /// Zoomable maps of the world from Microsoft's Bing (formerly Windows Live) service, using the satellite type.
        /// </summary>
        VirtualEarthAerial,
        /// <summary>
        /// Zoomable maps of the world from Microsoft's Bing (formerly Windows Live) service, using the hybrid type.
        /// </summary>
        VirtualEarthHybrid,
        /// <summary>
        /// Zoomable maps of the world from OpenStreetMap.
        /// </summary>
        OpenStreet,
        /// <summary>Zoomable maps of the world from CloudMade.
        /// </summary>
        /// <remarks>
        /// When using a custom CloudMade style, you can pass in the style name as the URI (e.g. "107859").
        /// </remarks>
        CloudMade,
        /// <summary>
        /// Specify a custom or local tile image source.
        /// </summary>
        /// <remarks>
        /// When using this option, specify the tile image source (a string or a Uri object) as the URI.
        /// </remarks>
        Generic
    }

}

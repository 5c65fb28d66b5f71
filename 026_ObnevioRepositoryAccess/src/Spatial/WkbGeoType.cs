namespace Obnevio.RepositoryAccess.Spatial
{
    ///<summary>
    ///GeoSpatial objects are stored in the Well Known Binary format, as defined by OGC's standard.
    /// </summary>
    [System.Serializable]
    public enum WkbGeoType
    {
        ///<summary>
        /// Nothing is stored.
        /// </summary>
        WkbNone = 0,

        ///<summary>
        /// A single point (x, y).
        /// </summary>
        WkbPoint = 1,

        ///<summary>
        /// A linestring consisting of multiple points.
        /// </summary>
        WkbLineString = 2,

        ///<summary>
        /// A polygon consisting of multiple points
        /// </summary>
        WkbPolygon = 3,

        ///<summary>
        /// Collection of points.
        /// </summary>
        WkbMultiPoint = 4,

        ///<summary>
        /// Collection of linestrings.
        /// </summary>
        WkbMultiLineString = 5,

        ///<summary>
        /// Collection of polygons
        /// </summary>
        WkbMultiPolygon = 6,

        ///<summary>
        /// A single point (x, y, z).
        /// </summary>
        WkbPointZ = 1001,

        ///<summary>
        /// A linestring consisting of multiple points.
        /// </summary>
        WkbLineStringZ = 1002,

        ///<summary>
        /// A polygon consisting of multiple points
        /// </summary>
        WkbPolygonZ = 1003,

        ///<summary>
        /// Collection of points.
        /// </summary>
        WkbMultiPointZ = 1004,

        ///<summary>
        /// Collection of linestrings.
        /// </summary>
        WkbMultiLineStringZ = 1005,

        ///<summary>
        /// Collection of polygons
        /// </summary>
        WkbMultiPolygonZ = 1006,

        ///<summary>
        /// A single point (x, y, m).
        /// </summary>
        WkbPointM = 2001,

        ///<summary>
        /// A linestring consisting of multiple points.
        /// </summary>
        WkbLineStringM = 2002,

        ///<summary>
        /// A polygon consisting of multiple points
        /// </summary>
        WkbPolygonM = 2003,

        ///<summary>
        /// Collection of points.
        /// </summary>
        WkbMultiPointM = 2004,

        ///<summary>
        /// Collection of linestrings.
        /// </summary>
        WkbMultiLineStringM = 2005,

        ///<summary>
        /// Collection of polygons
        /// </summary>
        WkbMultiPolygonM = 2006,

        ///<summary>
        /// A single point (x, y, z, m).
        /// </summary>
        WkbPointZM = 3001,

        ///<summary>
        /// A linestring consisting of multiple points.
        /// </summary>
        WkbLineStringZM = 3002,

        ///<summary>
        /// A polygon consisting of multiple points
        /// </summary>
        WkbPolygonZM = 3003,

        ///<summary>
        /// Collection of points.
        /// </summary>
        WkbMultiPointZM = 3004,

        ///<summary>
        /// Collection of linestrings.
        /// </summary>
        WkbMultiLineStringZM = 3005,

        ///<summary>
        /// Collection of polygons
        /// </summary>
        WkbMultiPolygonZM = 3006,
    }
}

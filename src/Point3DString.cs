namespace InteractiveApproach
{
    /// <summary>
    /// The name of an inserted point in the Look At list: its index, its type and its three
    /// values, for example "2: Point (50 ; 60 ; 40)".
    /// </summary>
    public class Point3DString
    {
        #region Fields (1)

        private string _text = string.Empty;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// typePoint is "Ideal Point", "Nadir Point" or "Point"; index is the point's position in
        /// the list of points.
        /// </summary>
        public Point3DString(string typePoint, byte index, double x, double y, double z)
        {
            _text = index + ": " + typePoint + " (" + x + " ; " + y + " ; " + z + ")";
        }
        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the text shown for the point.
        /// </summary>
        public string Text
        {
            get { return _text; }
        }
        #endregion Properties
    }
}

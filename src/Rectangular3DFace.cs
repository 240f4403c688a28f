/*
 * Holds an axis-aligned rectangle given by two opposite corners, plus a colour string and two
 * flags, and turns it into a Helix RectangleVisual3D. Build centres the rectangle between the
 * corners and picks its plane from the coordinate the two corners share. It sizes the rectangle
 * from the other two coordinate differences and parses the colour with BrushConverter. Build does
 * not read ColourHierarchy or IsDisplayed; they are only stored and exposed.
 */
using System;
using System.Windows;

using System.Windows.Media;

using System.Windows.Media.Media3D;

using HelixToolkit.Wpf;
namespace InteractiveApproach
{
    public class Rectangular3DFace
    {
        #region Fields (6)
        /// <summary>
        /// The string must be in a form BrushConverter accepts. The default "#FF000000" is opaque
        /// black in #AARRGGBB form.
        /// </summary>
        private string _colour = "#FF000000";

        private byte _colourHierarchy;
        private bool _isDisplayed;
        private Point3D _point1 = new Point3D(0, 0, 0);

        private Point3D _point2 = new Point3D(0, 0, 0);
        #endregion Fields

        #region Constructors (3)
        public Rectangular3DFace()
        {

        }

        /// <summary>
        /// This overload leaves IsDisplayed false.
        /// </summary>
        public Rectangular3DFace(Point3D point1, Point3D point2, string colour, byte colourHierarchy)
        {
            _point1 = point1;
            _point2 = point2;
            _colour = colour;
            _colourHierarchy = colourHierarchy;
        }

        public Rectangular3DFace(Point3D point1, Point3D point2, string colour, byte colourHierarchy, bool isDisplayed)
        {
            _point1 = point1;
            _point2 = point2;
            _colour = colour;
            _colourHierarchy = colourHierarchy;
            _isDisplayed = isDisplayed;
        }
        #endregion Constructors

        #region Properties (5)

        public string Colour
        {
            get { return _colour; }
            set { _colour = value; }
        }

        public byte ColourHierarchy
        {
            get { return _colourHierarchy; }
            set { _colourHierarchy = value; }
        }

        public bool IsDisplayed
        {
            get { return _isDisplayed; }
            set { _isDisplayed = value; }
        }

        public Point3D Point1
        {
            get { return _point1; }
            set { _point1 = value; }
        }

        public Point3D Point2
        {
            get { return _point2; }
            set { _point2 = value; }
        }
        #endregion Properties

        #region Methods (2)

        // Public Methods (1)
        public RectangleVisual3D Build()
        {
            RectangleVisual3D rectangleVisual3D = new RectangleVisual3D();
            // The origin is the midpoint of the corners. For example, (0,0,0) and (0,4,6) give
            // (0,2,3); X matches, so the normal is +X, the length is 6 along Z and the width is 4.
            rectangleVisual3D.Origin = _point1 + (_point2 - _point1) * 0.5;
            // The planes are tested in X, Y, Z order, so corners that share two coordinates take
            // the first match. If no coordinate matches, Normal, LengthDirection, Length and Width
            // keep their RectangleVisual3D defaults.
            if (_point1.X == _point2.X) // plan x=c
            {
                rectangleVisual3D.Normal = new Vector3D(1, 0, 0);
                rectangleVisual3D.LengthDirection = new Vector3D(0, 0, 1);
                rectangleVisual3D.Length = Math.Abs(_point2.Z - _point1.Z);
                rectangleVisual3D.Width = Math.Abs(_point2.Y - _point1.Y);

            }
            else if (_point1.Y == _point2.Y) // plan y=c
            {
                rectangleVisual3D.Normal = new Vector3D(0, 1, 0);
                rectangleVisual3D.LengthDirection = new Vector3D(0, 0, 1);
                rectangleVisual3D.Length = Math.Abs(_point2.Z - _point1.Z);
                rectangleVisual3D.Width = Math.Abs(_point2.X - _point1.X);

            }
            else if (_point1.Z == _point2.Z) // plan z=c
            {
                rectangleVisual3D.Normal = new Vector3D(0, 0, 1);
                rectangleVisual3D.LengthDirection = new Vector3D(1, 0, 0);
                rectangleVisual3D.Length = Math.Abs(_point2.X - _point1.X);
                rectangleVisual3D.Width = Math.Abs(_point2.Y - _point1.Y);

            }
            // A string BrushConverter does not recognise makes this throw, so Build fails rather
            // than falling back to a default colour.
            rectangleVisual3D.Fill = (Brush)new BrushConverter().ConvertFrom(_colour);
            return rectangleVisual3D;
        }
        #endregion Methods
    }
}

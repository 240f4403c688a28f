// Stand-in for HelixToolkit.Wpf: a flat rectangle, painted on both faces.
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// A rectangle centred at Origin in the plane with the given Normal: Length along
    /// LengthDirection and Width across it. It is rebuilt whenever one of them is set.
    /// </summary>
    public class RectangleVisual3D : ModelVisual3D
    {
        #region Fields (6)

        private Brush _fill;
        private double _length = 10;
        private Vector3D _lengthDirection = new Vector3D(1, 0, 0);
        private Vector3D _normal = new Vector3D(0, 0, 1);
        private Point3D _origin = new Point3D(0, 0, 0);
        private double _width = 10;
        #endregion Fields

        #region Properties (6)

        /// <summary>
        /// Gets or sets the brush of both faces. The brush itself is used, not a copy, so a
        /// binding on it is followed.
        /// </summary>
        public Brush Fill
        {
            get { return _fill; }
            set { _fill = value; Build(); }
        }

        public double Length
        {
            get { return _length; }
            set { _length = value; Build(); }
        }

        public Vector3D LengthDirection
        {
            get { return _lengthDirection; }
            set { _lengthDirection = value; Build(); }
        }

        public Vector3D Normal
        {
            get { return _normal; }
            set { _normal = value; Build(); }
        }

        public Point3D Origin
        {
            get { return _origin; }
            set { _origin = value; Build(); }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value; Build(); }
        }
        #endregion Properties

        #region Methods (1)

        private void Build()
        {
            Vector3D length = _lengthDirection;
            length.Normalize();
            Vector3D width = Vector3D.CrossProduct(_normal, length);
            width.Normalize();
            length *= _length * 0.5;
            width *= _width * 0.5;
            MeshBuilder builder = new MeshBuilder();
            builder.AddQuad(_origin - length - width, _origin + length - width, _origin + length + width, _origin - length + width);
            Material material = new DiffuseMaterial(_fill);
            Content = new GeometryModel3D(builder.ToMesh(), material) { BackMaterial = material };
        }
        #endregion Methods
    }
}

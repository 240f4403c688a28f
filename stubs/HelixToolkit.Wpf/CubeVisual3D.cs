// Stand-in for HelixToolkit.Wpf: an axis-aligned box.
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// A box centred at Center: Length along X, Width along Y and Height along Z. It is rebuilt
    /// whenever one of them is set.
    /// </summary>
    public class CubeVisual3D : ModelVisual3D
    {
        #region Fields (5)

        private Point3D _center = new Point3D(0, 0, 0);
        private Brush _fill;
        private double _height = 1;
        private double _length = 1;
        private double _width = 1;
        #endregion Fields

        #region Properties (5)

        public Point3D Center
        {
            get { return _center; }
            set { _center = value; Build(); }
        }

        /// <summary>
        /// Gets or sets the brush of the box. The brush itself is used, not a copy, so a binding
        /// on it is followed.
        /// </summary>
        public Brush Fill
        {
            get { return _fill; }
            set { _fill = value; Build(); }
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; Build(); }
        }

        public double Length
        {
            get { return _length; }
            set { _length = value; Build(); }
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
            MeshBuilder builder = new MeshBuilder();
            builder.AddBox(_center, _length, _width, _height);
            Content = new GeometryModel3D(builder.ToMesh(), new DiffuseMaterial(_fill));
        }
        #endregion Methods
    }
}

// Stand-in for HelixToolkit.Wpf: a Viewport3D with a Z-up perspective camera, without mouse
// control of the camera.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// Hosts a Viewport3D whose visuals are its Children. Its transparent background takes mouse
    /// events over the whole area, geometry or not.
    /// </summary>
    [ContentProperty("Children")]
    public class HelixViewport3D : Border
    {
        #region Fields (2)

        /// <summary>
        /// The length of LookDirection is the distance from the camera to the point it looks at.
        /// </summary>
        private readonly PerspectiveCamera _camera = new PerspectiveCamera(new Point3D(150, -100, 150), new Vector3D(-100, 150, -100), new Vector3D(0, 0, 1), 45);
        private readonly Viewport3D _viewport = new Viewport3D();
        #endregion Fields

        #region Constructors (1)

        public HelixViewport3D()
        {
            Background = Brushes.Transparent;
            _viewport.Camera = _camera;
            Child = _viewport;
        }
        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the visuals of the scene.
        /// </summary>
        public Visual3DCollection Children
        {
            get { return _viewport.Children; }
        }
        #endregion Properties

        #region Methods (3)

        /// <summary>
        /// Returns the point where a ray through the given position of the viewport first meets
        /// geometry, or null where it meets none.
        /// </summary>
        public Point3D? FindNearestPoint(Point position)
        {
            Point3D? nearest = null;
            VisualTreeHelper.HitTest(_viewport, null, result =>
            {
                RayMeshGeometry3DHitTestResult meshResult = result as RayMeshGeometry3DHitTestResult;
                if (meshResult == null) { return HitTestResultBehavior.Continue; }
                nearest = meshResult.PointHit;
                return HitTestResultBehavior.Stop;
            }, new PointHitTestParameters(position));
            return nearest;
        }

        /// <summary>
        /// Moves the camera, keeping its look direction and distance, so that it looks at the
        /// point.
        /// </summary>
        public void LookAt(Point3D point)
        {
            _camera.Position = point - _camera.LookDirection;
        }

        /// <summary>
        /// Aims the camera at the centre of what Children hold, from a distance at which all of it
        /// is in view, keeping the look direction.
        /// </summary>
        public void ResetCamera()
        {
            Rect3D bounds = Rect3D.Empty;
            foreach (Visual3D visual in _viewport.Children)
            {
                bounds.Union(VisualTreeHelper.GetDescendantBounds(visual));
            }
            if (bounds.IsEmpty) { return; }
            Point3D center = new Point3D(bounds.X + (bounds.SizeX * 0.5), bounds.Y + (bounds.SizeY * 0.5), bounds.Z + (bounds.SizeZ * 0.5));
            double radius = new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ).Length * 0.5;
            // FieldOfView is horizontal; in a view wider than high the vertical angle is smaller.
            double aspect = ActualWidth > 0 ? Math.Min(1, ActualHeight / ActualWidth) : 1;
            double halfAngle = Math.Atan(Math.Tan(_camera.FieldOfView * Math.PI / 360) * aspect);
            Vector3D lookDirection = _camera.LookDirection;
            lookDirection.Normalize();
            _camera.LookDirection = lookDirection * (radius / Math.Sin(halfAngle));
            LookAt(center);
        }
        #endregion Methods
    }
}

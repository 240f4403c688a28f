// Stand-in for HelixToolkit.Wpf: builds triangle meshes of tubes, arrows, boxes and quads.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// Collects the triangles of every shape added, and turns them into one mesh.
    /// </summary>
    public class MeshBuilder
    {
        #region Fields (3)

        private readonly Point3DCollection _positions = new Point3DCollection();
        private readonly PointCollection _textureCoordinates = new PointCollection();
        private readonly Int32Collection _triangleIndices = new Int32Collection();
        #endregion Fields

        #region Methods (7)

        // Public Methods (4)

        /// <summary>
        /// Adds a tube of the given diameter along the path, one cylinder a segment. A closed tube
        /// also joins the last point to the first.
        /// </summary>
        public void AddTube(IList<Point3D> path, double diameter, int thetaDiv, bool isTubeClosed)
        {
            for (int i = 0; i < path.Count - 1; i++)
            {
                AddCylinder(path[i], path[i + 1], diameter * 0.5, diameter * 0.5, thetaDiv);
            }
            if (isTubeClosed && path.Count > 2)
            {
                AddCylinder(path[path.Count - 1], path[0], diameter * 0.5, diameter * 0.5, thetaDiv);
            }
        }

        /// <summary>
        /// Adds an arrow from point1 to point2: a shaft of the given diameter and a cone of twice
        /// that diameter, headLength diameters long, that ends at point2. An arrow shorter than
        /// its head is all head.
        /// </summary>
        public void AddArrow(Point3D point1, Point3D point2, double diameter, double headLength, int thetaDiv)
        {
            Vector3D direction = point2 - point1;
            double length = direction.Length;
            double head = Math.Min(headLength * diameter, length);
            direction.Normalize();
            Point3D headBase = point2 - (direction * head);
            if (length > head)
            {
                AddCylinder(point1, headBase, diameter * 0.5, diameter * 0.5, thetaDiv);
            }
            AddCylinder(headBase, point2, diameter, 0, thetaDiv);
        }

        /// <summary>
        /// Adds a box centred at center, xlength along X, ylength along Y and zlength along Z.
        /// </summary>
        public void AddBox(Point3D center, double xlength, double ylength, double zlength)
        {
            double x = xlength * 0.5, y = ylength * 0.5, z = zlength * 0.5;
            Func<double, double, double, Point3D> corner = (sx, sy, sz) => new Point3D(center.X + (sx * x), center.Y + (sy * y), center.Z + (sz * z));
            AddQuad(corner(1, -1, -1), corner(1, 1, -1), corner(1, 1, 1), corner(1, -1, 1));
            AddQuad(corner(-1, -1, -1), corner(-1, -1, 1), corner(-1, 1, 1), corner(-1, 1, -1));
            AddQuad(corner(-1, 1, -1), corner(-1, 1, 1), corner(1, 1, 1), corner(1, 1, -1));
            AddQuad(corner(-1, -1, -1), corner(1, -1, -1), corner(1, -1, 1), corner(-1, -1, 1));
            AddQuad(corner(-1, -1, 1), corner(1, -1, 1), corner(1, 1, 1), corner(-1, 1, 1));
            AddQuad(corner(-1, -1, -1), corner(-1, 1, -1), corner(1, 1, -1), corner(1, -1, -1));
        }

        /// <summary>
        /// Returns a mesh of everything added, frozen when asked. It holds no normals, so WPF
        /// works them out from the triangles.
        /// </summary>
        public MeshGeometry3D ToMesh(bool freeze = false)
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            mesh.Positions = _positions.Clone();
            mesh.TextureCoordinates = _textureCoordinates.Clone();
            mesh.TriangleIndices = _triangleIndices.Clone();
            if (freeze) { mesh.Freeze(); }
            return mesh;
        }

        // Internal Methods (1)

        /// <summary>
        /// Adds a flat quad whose corners run counter-clockwise seen from its front. The texture
        /// runs from the bottom left at point0 to the top right at point2.
        /// </summary>
        internal void AddQuad(Point3D point0, Point3D point1, Point3D point2, Point3D point3)
        {
            int first = _positions.Count;
            AddVertex(point0, new Point(0, 1));
            AddVertex(point1, new Point(1, 1));
            AddVertex(point2, new Point(1, 0));
            AddVertex(point3, new Point(0, 0));
            AddTriangle(first, first + 1, first + 2);
            AddTriangle(first, first + 2, first + 3);
        }

        // Private Methods (3)

        /// <summary>
        /// Adds the open side of a cylinder, or of a cone where one radius is 0, from point1 to
        /// point2.
        /// </summary>
        private void AddCylinder(Point3D point1, Point3D point2, double radius1, double radius2, int thetaDiv)
        {
            Vector3D direction = point2 - point1;
            if (direction.Length == 0) { return; }
            direction.Normalize();
            Vector3D u = Vector3D.CrossProduct(direction, new Vector3D(0, 0, 1));
            if (u.Length < 1e-6) { u = Vector3D.CrossProduct(direction, new Vector3D(0, 1, 0)); }
            u.Normalize();
            Vector3D v = Vector3D.CrossProduct(direction, u);
            int first = _positions.Count;
            for (int i = 0; i <= thetaDiv; i++)
            {
                double angle = 2 * Math.PI * i / thetaDiv;
                Vector3D radial = (u * Math.Cos(angle)) + (v * Math.Sin(angle));
                AddVertex(point1 + (radial * radius1), new Point((double)i / thetaDiv, 1));
                AddVertex(point2 + (radial * radius2), new Point((double)i / thetaDiv, 0));
            }
            for (int i = 0; i < thetaDiv; i++)
            {
                int a = first + (2 * i);
                AddTriangle(a, a + 2, a + 3);
                AddTriangle(a, a + 3, a + 1);
            }
        }

        private void AddVertex(Point3D position, Point textureCoordinate)
        {
            _positions.Add(position);
            _textureCoordinates.Add(textureCoordinate);
        }

        private void AddTriangle(int index0, int index1, int index2)
        {
            _triangleIndices.Add(index0);
            _triangleIndices.Add(index1);
            _triangleIndices.Add(index2);
        }
        #endregion Methods
    }
}

/*
 * Draws a labelled set of 3D axes as Helix geometry inside a fixed scene box, with tick labels
 * that show values from a separate data range. The caller passes the scene corners (min, max), a
 * gap that moves the axes out from min, and the data range (minCoordinate, maxCoordinate). All
 * axis tubes, ticks and arrowheads go into one MeshBuilder. The text labels are collected as
 * separate models in a Model3DGroup. At the end the black mesh joins the group, and the group
 * replaces the content of a child visual created in the constructor. FontSize and LineThickness
 * are read during the build, so set them before calling it.
 */
using System;
 
using HelixToolkit.Wpf;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Collections.Generic;
namespace InteractiveApproach
{      
    public class CartesianCoordinates3D : ModelVisual3D
    {
        #region Fields (2)	

        /// <summary>
        /// Holds everything the build produces; each build replaces its Content, so rebuilding does
        /// not stack a second set of axes.
        /// </summary>
        private ModelVisual3D _visualChild;
        /// <summary>
        /// Scene units: FontSize is the label height and also scales how far labels sit from the
        /// axes; LineThickness is the tube diameter given to AddTube.
        /// </summary>
        private double _fontSize=3,_lineThickness=0.5;	

        #endregion Fields

        #region Constructors (1)

  /// <summary>
  /// Constructor.
  /// </summary>
        public CartesianCoordinates3D()
        {
            _visualChild = new ModelVisual3D();
            // The child is added once here, and later builds only swap its Content.
            Children.Add(_visualChild);
        }     
        #endregion Constructors   

        #region Properties (2)

        /// <summary>
        /// Gets or sets the font size of the text.
        /// </summary>
        public double FontSize
        {
            get { return _fontSize; }
            // Changing this does not redraw anything; it takes effect on the next
            // BuildCartesianCoordinates3D call.
            set { _fontSize = value; }
        }

        /// <summary>
        /// Gets or sets the cartesian coordinates line thickness.
        /// </summary>
        public double LineThickness
        {
            get { return _lineThickness; }
            // As with FontSize, the new thickness only shows after the next build.
            set { _lineThickness = value; }
        }        
        #endregion Properties

        #region Methods (2)

        // Public Methods (1) 

        /// <summary>
        /// Build the cartesian coordinates within a specified 3D space.
        /// </summary>
        public void BuildCartesianCoordinates3D(Point3D min, Point3D max, double distanceToAxis, Point3D minCoordinate, Point3D maxCoordinate)
        {
            // Initial conditions
            Boolean minMaxX = false;
            Boolean minMaxY = false;
            Boolean minMaxZ = false;

            // Declaration
            Model3DGroup group = new Model3DGroup();
            MeshBuilder builder = new MeshBuilder();

            // Each flag is true when the data range increases along that axis. The flags choose
            // which end gets the arrowhead, and all three must be true for the short origin stubs
            // to be drawn; for example, X data from 0 to 10 gives true.
            minMaxX = maxCoordinate.X > minCoordinate.X;
            minMaxY = maxCoordinate.Y > minCoordinate.Y;
            minMaxZ = maxCoordinate.Z > minCoordinate.Z;

            // min is a value-type parameter, so this shift stays local; with min (0,0,0) and a
            // distance of 10, the axes meet at (-10,-10,-10), outside the box.
            min.X -= distanceToAxis;
            min.Y -= distanceToAxis;
            min.Z -= distanceToAxis;

            List<Point3D> line3DPoints = new List<Point3D>();
            // axis origin
            if (minMaxX)
            {
                if (minMaxY)
                {
                    if (minMaxZ)
                    {
                        // The 2.5-unit stub from the corner leaves a gap before the axis tube,
                        // which starts 5 units out.
                        line3DPoints = new List<Point3D> 
                            { 
                                 new Point3D(min.X, min.Y, min.Z) 
                            };

                        line3DPoints.Add(new Point3D(min.X + 2.5, min.Y, min.Z));                        

                        builder.AddTube(line3DPoints, LineThickness, 9, false);
                    }
                }
            }

            // X-axis
            line3DPoints = new List<Point3D> 
                        { 
                             new Point3D(min.X + 5, min.Y, min.Z) 
                        };
            // The axis ends 15 units past max.X. The arrowhead, from +14 to +16, overlaps its tip.
            line3DPoints.Add(new Point3D(max.X + 15, min.Y, min.Z));           

            builder.AddTube(line3DPoints, LineThickness, 9, false);

            if (minMaxX)
            {
                builder.AddArrow(new Point3D(max.X + 14, min.Y, min.Z),new Point3D(max.X + 16, min.Y, min.Z), 1.0, 3.0, 18);
            }
            else
            {
                // When the X range does not increase, the arrowhead sits near the corner instead
                // and points back toward it, from min.X+4 to min.X+2.
                builder.AddArrow(new Point3D(min.X + 4, min.Y, min.Z), new Point3D(min.X + 2, min.Y, min.Z), 1.0, 3.0, 18);
            }

            // The distance was subtracted from min, so this step equals the original box span
            // divided by 4. For example, min.X 0, max.X 100 and distance 10 give (100-10+10)/4 =
            // 25. The span must be positive or x never passes max.X.
            double stepX = (max.X - distanceToAxis - min.X) / 4;
            double stepXCoordinate = (maxCoordinate.X - minCoordinate.X) / 4;
            // The cast truncates toward zero, which snaps the first tick to a multiple of the
            // step. In the example, (int)(-10/25) = 0, so the ticks fall at 0, 25, 50, 75 and 100.
            double originX = ((int)(min.X / stepX)) * stepX;
            double originXCoordinate = minCoordinate.X;

            for (double x = originX; x <= max.X; x += stepX)
            {
                line3DPoints = new List<Point3D> 
                            { 
                                 new Point3D(x, min.Y - 1.5, min.Z) 
                            };

                // Each tick is a 1.5-unit tube hanging below the axis in -Y.
                line3DPoints.Add(new Point3D(x, min.Y, min.Z));

                builder.AddTube(line3DPoints, LineThickness, 9, false);

                // The text is the data value, not the scene position. It lies in the XY plane,
                // reads along +X with +Y up, and sits 2.5 font heights below the axis.
                GeometryModel3D xValueLabel = TextCreator.CreateTextLabelModel3D(RoundValue(originXCoordinate).ToString(),
                                       Brushes.Black,
                                       true,
                                       FontSize,
                                       new Point3D(x, min.Y - FontSize * 2.5, min.Z),
                                       new Vector3D(1, 0, 0),
                                       new Vector3D(0, 1, 0));

                group.Children.Add(xValueLabel);

                // The data value advances by a quarter of the data range for each tick. A range of
                // 0 to 1 labels the ticks 0, 0.25, 0.5, 0.75 and 1.
                originXCoordinate += stepXCoordinate;
            }

            // X-label
            GeometryModel3D xLabel = TextCreator.CreateTextLabelModel3D("X-axis",
                                       Brushes.Black,
                                       true,
                                       FontSize,
                                       new Point3D((min.X + max.X) * 0.5, min.Y - FontSize * 6, min.Z),
                                       new Vector3D(1, 0, 0),
                                       new Vector3D(0, 1, 0));
            // The axis title is centred under the axis at 6 font heights, beyond the tick labels
            // at 2.5.
            group.Children.Add(xLabel);

            // Y axis
            if (minMaxX)
            {
                if (minMaxY)
                {
                    if (minMaxZ)
                    {
                        line3DPoints = new List<Point3D> 
                            { 
                                 new Point3D(min.X, min.Y, min.Z) 
                            };

                        line3DPoints.Add(new Point3D(min.X, min.Y + 2.5, min.Z)); 

                        builder.AddTube(line3DPoints, LineThickness, 9, false);
                    }
                }
            }

            line3DPoints = new List<Point3D> 
                        { 
                             new Point3D(min.X , min.Y + 5, min.Z) 
                        };

            line3DPoints.Add(new Point3D(min.X , max.Y + 15, min.Z));
            builder.AddTube(line3DPoints, LineThickness, 9, false);

            if (minMaxY)
            {
                builder.AddArrow(new Point3D(min.X, max.Y + 14, min.Z), new Point3D(min.X , max.Y + 16, min.Z), 1.0, 3.0, 18);
            }
            else
            {
                builder.AddArrow(new Point3D(min.X, min.Y + 4, min.Z), new Point3D(min.X, min.Y + 2, min.Z), 1.0, 3.0, 18);
            }

            // The Y ticks follow the same derivation as X, with the same positive-span
            // requirement.
            double stepY = (max.Y - distanceToAxis - min.Y) / 4;
            double stepYCoordinate = (maxCoordinate.Y - minCoordinate.Y) / 4;
            double originY = ((int)(min.Y / stepY)) * stepY;
            double originYCoordinate = minCoordinate.Y;

            for (double y = originY; y <= max.Y; y += stepY)
            {
                line3DPoints = new List<Point3D>
                            { 
                                 new Point3D(min.X - 1.5, y , min.Z) 
                            };

                line3DPoints.Add(new Point3D(min.X, y, min.Z));

                builder.AddTube(line3DPoints, LineThickness, 9, false);

                // The Y tick labels still read along +X, and sit 3 font heights left of the axis
                // at the tick height.
                GeometryModel3D yValueLabel = TextCreator.CreateTextLabelModel3D(RoundValue(originYCoordinate).ToString(),
                                       Brushes.Black,
                                       true,
                                       FontSize,
                                       new Point3D(min.X - FontSize * 3, y, min.Z),
                                       new Vector3D(1, 0, 0),
                                       new Vector3D(0, 1, 0));

                group.Children.Add(yValueLabel);

                originYCoordinate += stepYCoordinate;
            }

            // Y-label
            GeometryModel3D yLabel = TextCreator.CreateTextLabelModel3D("Y-axis",
                                       Brushes.Black,
                                       true,
                                       FontSize,
                                       new Point3D(min.X -  FontSize * 10, (min.Y + max.Y) * 0.5, min.Z),
                                       new Vector3D(0, 1, 0),
                                       new Vector3D(-1, 0, 0));


            // The title's over direction is +Y and its up direction is -X, so it reads along the
            // axis, 10 font heights to its left.
            group.Children.Add(yLabel);

            // Z axis
            if (minMaxX)
            {
                if (minMaxY)
                {
                    if (minMaxZ)
                    {
                        line3DPoints = new List<Point3D> 
                            { 
                                 new Point3D(min.X , min.Y, min.Z) 
                            };

                        line3DPoints.Add(new Point3D(min.X, min.Y, min.Z + 2.5));

                        builder.AddTube(line3DPoints, LineThickness, 9, false);
                    }
                }
            }
            line3DPoints = new List<Point3D> 
                        { 
                             new Point3D(min.X, min.Y, min.Z + 5) 
                        };

            line3DPoints.Add(new Point3D(min.X, min.Y, max.Z + 15));

            builder.AddTube(line3DPoints, LineThickness, 9, false);

            if (minMaxZ)
            {
                builder.AddArrow(new Point3D(min.X, min.Y, max.Z + 14), new Point3D(min.X, min.Y , max.Z + 16), 1.0, 3.0, 18);
            }
            else
            {
                builder.AddArrow(new Point3D(min.X, min.Y, min.Z + 4), new Point3D(min.X, min.Y, min.Z + 2), 1.0, 3.0, 18);
            }

            double stepZ = (max.Z - distanceToAxis - min.Z) / 4;
            double stepZCoordinate = (maxCoordinate.Z - minCoordinate.Z) / 4;
            // The Z ticks follow the same derivation as X and Y.
            double originZ = ((int)(min.Z / stepZ)) * stepZ;
            double originZCoordinate = minCoordinate.Z;

            // double.Epsilon is the smallest positive double, so this bound is in practice the
            // same test as the X and Y loops.
            for (double z = originZ; z <= max.Z + double.Epsilon; z += stepZ)
            {
                line3DPoints = new List<Point3D> 
                            { 
                                 new Point3D(min.X - 1.5, min.Y  , z) 
                            };

                line3DPoints.Add(new Point3D(min.X, min.Y, z));

                builder.AddTube(line3DPoints, LineThickness, 9, false);

                // The Z labels lie in the XZ plane with +Z up, 3 font heights to the left in -X.
                GeometryModel3D zValueLabel = TextCreator.CreateTextLabelModel3D(RoundValue(originZCoordinate).ToString(),
                                       Brushes.Black,
                                       true,
                                       FontSize,
                                       new Point3D(min.X - FontSize * 3, min.Y, z),
                                       new Vector3D(1, 0, 0),
                                       new Vector3D(0, 0, 1));
                group.Children.Add(zValueLabel);

                originZCoordinate += stepZCoordinate;
            }

            // Z-label
            GeometryModel3D zLabel = TextCreator.CreateTextLabelModel3D("Z-axis",
                                       Brushes.Black,
                                       true,
                                       FontSize,
                                       new Point3D(min.X - FontSize * 10, min.Y, (min.Z + max.Z) * 0.5),
                                       new Vector3D(0, 0, 1),
                                       new Vector3D(1, 0, 0));

            // The Z title reads along +Z with +X as up, centred between min.Z and max.Z.
            group.Children.Add(zLabel);

            // Every tube and arrow shares this one black mesh. The text models stay separate
            // because each label carries its own brush.
            GeometryModel3D axesModel = new GeometryModel3D(builder.ToMesh(), Materials.Black);

            group.Children.Add(axesModel);

            // Assigning the group here is what makes the new axes visible and drops the previous
            // set.
            _visualChild.Content = group;
        }

        // Private Methods (1) 

        private double RoundValue(double value)
        {
            // The number of decimals shrinks as the magnitude grows: at 1000 or more gives 0
            // (1234.6 becomes 1235), from 250 to under 1000 gives 1 (512.34 becomes 512.3), and
            // below 250 gives 2 (3.14159 becomes 3.14).
            int decimals=0;
            if (Math.Abs(value) < 1000)
            {
                decimals = 1;
                if (Math.Abs(value) < 250)
                {
                    decimals = 2;
                }
            }
            return Math.Round(value, decimals);
        }
        #endregion Methods
    }
}

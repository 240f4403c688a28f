/*
 * Runs a WPF window where the user explores a space of three objectives. The first accepted point
 * becomes the Ideal Point and the second the Nadir Point. Each later point, whether typed in or
 * returned by the glpsol solver, is mapped onto a 0-100 work scale and drawn in a HelixToolkit
 * viewport. The explored box is held as a list of axis-aligned coloured rectangles that is cut at
 * each new point and redrawn as one visual; green, yellow and red rank the parts by how many
 * objectives lie above the point. Shared state links the steps: currentPoints keeps Ideal, Nadir
 * and later points in that order, currentStep picks the cube, the first split or a re-split, and
 * viewport slots 0, 1 and 2 hold the axes, the frame and a dragged region cube. A dragged region
 * adds bounds to the LP model text before solving, and each solution and its report fill a data
 * grid and an image comparer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using HelixToolkit.Wpf;
using Microsoft.Win32;

namespace InteractiveApproach
{
    /// <summary>
    /// Interaction logic for WindowMain.xaml
    /// </summary>
    public partial class WindowMain : Window, INotifyPropertyChanged
    {
        #region Variables

        /// <summary>
        /// 0 until the Nadir Point is accepted, 1 while the single green cube is shown, and 2 or
        /// more once the box has been split. DrawNewPoint reads it to choose between the first
        /// split and a re-split, and btnNewModel_Click sets it back to 0.
        /// </summary>
        private byte currentStep = 0;
        /// <summary>
        /// True while a region cube from a mouse drag sits at viewport index 2. Every path that
        /// removes that child clears it, and btnSolveModel_Click adds region bounds to the model
        /// only while it is set.
        /// </summary>
        private bool hasRegion = false;

        /// <summary>
        /// Selects the direction of the range checks in verifyPoint and whether verifyNadirPoint
        /// checks anything at all.
        /// </summary>
        private bool isMaximization = true;

        /// <summary>
        /// The reference points in the user's own units, set by the first two accepted points. They
        /// are the min and max of every conversion to and from the work scale, so they must differ
        /// on each axis.
        /// </summary>
        private Point3D idealPoint = new Point3D(100, 100, 100);
        private Point3D nadirPoint = new Point3D(0, 0, 0);
        /// <summary>
        /// Corners of the drawn 0-100 box. The frame, the axes and all faces are built in this
        /// space, and btnNewModel_Click resets them to these same values.
        /// </summary>
        private Point3D idealPointView = new Point3D(100, 100, 100);
        private Point3D nadirPointView = new Point3D(0, 0, 0);
        /// <summary>
        /// Accepted points in user units: index 0 is the Ideal Point, 1 the Nadir Point, and later
        /// indexes explored points. This is why verifyPoint and CheckForDominance start at index 2.
        /// currentPointsString and the combo box items are filled in step with it, so an index
        /// means the same point in all three.
        /// </summary>
        private List<Point3D> currentPoints = new List<Point3D>();
        /// <summary>
        /// Rows of the solutions grid, one per accepted point including the Ideal and Nadir Points.
        /// Each Number is the row count plus one at insertion, and LoadGraphicalRepresentation
        /// relies on that to find a row again.
        /// </summary>
        private ObservableCollection<Solution> currentSolutions = new ObservableCollection<Solution>();
        /// <summary>
        /// Entries shown in the solution comparer. Each Index is the entry's position in this list
        /// and is renumbered after removals.
        /// </summary>
        private ObservableCollection<Solution> compareSolutions = new ObservableCollection<Solution>();
        private List<Point3DString> currentPointsString = new List<Point3DString>();

        /// <summary>
        /// ARGB hex strings handed to BrushConverter and stored on faces. ObtainFaceColour maps
        /// hierarchy 1, 2 and 3 onto red, yellow and green in that order.
        /// </summary>
        private string red = "#FFFF0000";
        private string yellow = "#FFFFFF00";
        private string green = "#FF00FF00";
        /// <summary>
        /// Every face of the currently explored shape, in work-scale coordinates. A face is a
        /// rectangle given by two opposite corners that share exactly one coordinate, which fixes
        /// the plane it lies in; BuildRemainingStepsObject classifies each face by that shared
        /// coordinate.
        /// </summary>
        private List<Rectangular3DFace> faces = new List<Rectangular3DFace>();

        /// <summary>
        /// Backing field. The region mouse handlers read the field itself rather than the property.
        /// </summary>
        private bool _isRegionToBeDefined = false;
        /// <summary>
        /// Tip texts indexed 0 to 2 by the step reached. InitializeTexts must run before any index
        /// is read.
        /// </summary>
        private List<string> usedTexts = new List<string>();

        /// <summary>
        /// Small offset, in work-scale units, by which new face corners are pushed off the planes
        /// through a new point. With 0.0005 and a point at x = 40, neighbouring sub-boxes end at
        /// 39.9995 and start at 40.0005, leaving a gap of 0.001 between them.
        /// ConvertRevertStandardScale declares a local of the same name that hides this field.
        /// </summary>
        private double distance = 0.0005;

        /// <summary>
        /// Corners of the dragged region on the work scale, as returned by FindNearestPoint.
        /// regionPoint2 keeps its last value between drags.
        /// </summary>
        private Point3D regionPoint1 = new Point3D(0, 0, 0);
        private Point3D regionPoint2 = new Point3D(0, 0, 0);
        /// <summary>
        /// Backing field of SolutionComparerHeight; 0 while the comparer is empty.
        /// </summary>
        private double _solutionComparerHeight = 0;
        #endregion

        public WindowMain()
        {
            // Must run first, because every named control used below is created by it.
            InitializeComponent();

            // Bind data
            DataContext = this;

            // Data tables
            tbtnSolutionData.IsChecked = true;
            // The grid is bound directly to the ObservableCollection, so solutions added later
            // appear in it without further code.
            dgrdSolutionsData.ItemsSource = currentSolutions;
            // The comparer gets a ListCollectionView over compareSolutions, so it follows
            // additions to and removals from that collection.
            itmcSolutionComparer.ItemsSource = new ListCollectionView(compareSolutions);

            // Fills usedTexts, which the tip line below needs at index 0.
            InitializeTexts();

            // Panel state
            tbtnExplore.IsChecked = true;
            // Setting tbtnSolutionData.IsChecked and tbtnExplore.IsChecked above raises their
            // Checked handlers, which set the starting column and page widths. The first tip shown
            // is the text at index 0.
            labelTip.Content = "Tip: " + usedTexts[0];
        }

        #region Properties

        /// <summary>
        /// Boolean representing if the user has the define the limit of the region to be explored by using the left mouse button on the working area.
        /// </summary>
        public bool IsRegionToBeDefined
        {
            get { return _isRegionToBeDefined; }
            set
            {
                // The change notification lets XAML bindings follow the value, since the window is
                // its own DataContext.
                _isRegionToBeDefined = value;
                OnPropertyChanged("IsRegionToBeDefined");
            }
        }

        /// <summary>
        /// Double value obtained at the uploaded Solution Images to build the Solution Comparer.
        /// </summary>
        public double SolutionComparerHeight
        {
            get { return _solutionComparerHeight; }
            set
            {
                // Set from the image height of the first comparer entry, and to 0 when the
                // comparer empties. The notification passes each change to the bound layout.
                _solutionComparerHeight = value;
                OnPropertyChanged("SolutionComparerHeight");
            }
        }

        #endregion

        /// <summary>
        /// The order of the Add calls fixes the indexes. Index 0 is shown at start-up, 1 once the
        /// Ideal Point is accepted, and 2 once the Nadir Point and each later point are in.
        /// </summary>
        private void InitializeTexts()
        {
            usedTexts.Add("The Ideal Point is obtained by individually optimizing each of the objective functions.");
            usedTexts.Add("The Nadir Point corresponds to the worst values concerning each of the objective functions.");
            usedTexts.Add("Any newly inserted Point will allow to further explore the objectives space.");
        }

        /// <summary>
        /// Draws the twelve edges of the box spanned by min and max as black tubes. One loop runs
        /// round the face at min.Z, a second round the face at max.Z, and four straight edges join
        /// them. lineThickness is the tube diameter and 9 the number of divisions round each tube.
        /// The mesh goes in at viewport index 1, directly after the axes that the caller inserts at
        /// index 0 just before.
        /// </summary>
        private void BuildFrame(Point3D min, Point3D max, double lineThickness)
        {
            var model = new Model3DGroup();
            MeshBuilder meshBuilder = new MeshBuilder();

            // The path repeats its first corner at the end, so the fourth side of the loop is
            // drawn as an ordinary segment; the closed-path flag is left false.
            var pointsList = new List<Point3D> { new Point3D(min.X, min.Y, min.Z), new Point3D(max.X, min.Y, min.Z), new Point3D(max.X, max.Y, min.Z), new Point3D(min.X, max.Y, min.Z), new Point3D(min.X, min.Y, min.Z) };
            meshBuilder.AddTube(pointsList, lineThickness, 9, false);
            pointsList = new List<Point3D> { new Point3D(min.X, min.Y, max.Z), new Point3D(max.X, min.Y, max.Z), new Point3D(max.X, max.Y, max.Z), new Point3D(min.X, max.Y, max.Z), new Point3D(min.X, min.Y, max.Z) };
            meshBuilder.AddTube(pointsList, lineThickness, 9, false);

            // Each of these four tubes joins a corner of the bottom loop to the matching corner of
            // the top loop.
            pointsList = new List<Point3D> { new Point3D(min.X, min.Y, min.Z), new Point3D(min.X, min.Y, max.Z) };
            meshBuilder.AddTube(pointsList, lineThickness, 9, false);
            pointsList = new List<Point3D> { new Point3D(max.X, min.Y, min.Z), new Point3D(max.X, min.Y, max.Z) };
            meshBuilder.AddTube(pointsList, lineThickness, 9, false);
            pointsList = new List<Point3D> { new Point3D(min.X, max.Y, min.Z), new Point3D(min.X, max.Y, max.Z) };
            meshBuilder.AddTube(pointsList, lineThickness, 9, false);
            pointsList = new List<Point3D> { new Point3D(max.X, max.Y, min.Z), new Point3D(max.X, max.Y, max.Z) };
            meshBuilder.AddTube(pointsList, lineThickness, 9, false);

            GeometryModel3D geometryModel = new GeometryModel3D(meshBuilder.ToMesh(false), Materials.Black);
            model.Children.Add(geometryModel);
            ModelVisual3D modelVisual3D = new ModelVisual3D();
            modelVisual3D.Content = model;
            // Index 1 keeps the frame ahead of a region cube, which goes to index 2, and of the
            // lights, markers and shape that come after it.
            this.viewport.Children.Insert(1, modelVisual3D);
        }

        /// <summary>
        /// Shows the whole unexplored box as one green cube whose opacity follows sliderGreen. It
        /// is called only when the Nadir Point is accepted.
        /// </summary>
        private void BuildFirstStepObject()
        {
            CubeVisual3D cube = new CubeVisual3D();
            // Dimension the cube.
            cube.Center = new Point3D((idealPointView.X - nadirPointView.X) * 0.5, (idealPointView.Y - nadirPointView.Y) * 0.5, (idealPointView.Z - nadirPointView.Z) * 0.5);
            cube.Fill = (Brush)new BrushConverter().ConvertFrom(green);
            // Each side is 100, the full width of the work scale. Together with the centre of (50,
            // 50, 50), which the line above derives from view corners (0, 0, 0) and (100, 100,
            // 100), the cube fills the frame exactly.
            cube.Height = 100;
            cube.Width = 100;
            cube.Length = 100;
            // The cube is appended last, so DrawNewPoint removes it when the marker of the third
            // point is appended after it.
            BindBrushOpacityProperty(cube.Fill, sliderGreen);

            // Add cube to the viewport.
            viewport.Children.Add(cube);
        }

        /// <summary>
        /// Splits the box at the first explored point, given on the work scale, into the eight
        /// sub-boxes cut off by the three planes through it. Each sub-box gets six faces in the
        /// faces list, 48 in total. A sub-box runs from the point to one corner of the box and is
        /// coloured by the number of axes on which that corner lies above the point: two gives
        /// green (3), one gives yellow (2), and none or all three give red (1).
        /// </summary>
        private void BuildSecondStepObject(Point3D point)
        {
            // Point
            Point3D[] auxiliaryPoints = new Point3D[6];
            // The six points where the axis-parallel lines through the point meet the box walls.
            // Even indexes are on the nadir side and odd indexes on the ideal side, for X, Y and Z
            // in turn.
            auxiliaryPoints[0] = new Point3D(nadirPointView.X, point.Y, point.Z);
            auxiliaryPoints[1] = new Point3D(idealPointView.X, point.Y, point.Z);
            auxiliaryPoints[2] = new Point3D(point.X, nadirPointView.Y, point.Z);
            auxiliaryPoints[3] = new Point3D(point.X, idealPointView.Y, point.Z);
            auxiliaryPoints[4] = new Point3D(point.X, point.Y, nadirPointView.Z);
            auxiliaryPoints[5] = new Point3D(point.X, point.Y, idealPointView.Z);

            // Green
            Point3D auxiliaryPoint = new Point3D(idealPointView.X, idealPointView.Y, nadirPointView.Z);
            // The three corners next to the point are pushed by distance away from it, so this
            // sub-box, toward corner (ideal X, ideal Y, nadir Z), has its walls at x = point.X +
            // distance, y = point.Y + distance and z = point.Z - distance. For a point at (40, 60,
            // 30) it spans x 40.0005 to 100, y 60.0005 to 100 and z 0 to 29.9995.
            Point3D point_1 = new Point3D(auxiliaryPoints[1].X, auxiliaryPoints[1].Y + distance, auxiliaryPoints[1].Z - distance);
            Point3D point_2 = new Point3D(auxiliaryPoints[4].X + distance, auxiliaryPoints[4].Y + distance, auxiliaryPoints[4].Z);
            Point3D point_3 = new Point3D(auxiliaryPoints[3].X + distance, auxiliaryPoints[3].Y, auxiliaryPoints[3].Z - distance);
            // Each of the six faces is given by two opposite corners that share one coordinate.
            // The remaining arguments are the colour, the hierarchy (3 for green) and the
            // displayed flag.
            faces.Add(new Rectangular3DFace(point_1, point_2, green, 3, true));
            faces.Add(new Rectangular3DFace(point_1, auxiliaryPoint, green, 3, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_3, green, 3, true));
            faces.Add(new Rectangular3DFace(point_3, point_2, green, 3, true));
            faces.Add(new Rectangular3DFace(point_2, auxiliaryPoint, green, 3, true));
            faces.Add(new Rectangular3DFace(point_1, point_3, green, 3, true));

            auxiliaryPoint = new Point3D(idealPointView.X, nadirPointView.Y, idealPointView.Z);
            // The second green sub-box runs toward corner (ideal X, nadir Y, ideal Z). Its walls
            // facing the point are shifted by distance in the same way.
            point_1 = new Point3D(auxiliaryPoints[2].X + distance, auxiliaryPoints[2].Y, auxiliaryPoints[2].Z + distance);
            point_2 = new Point3D(auxiliaryPoints[1].X, auxiliaryPoints[1].Y - distance, auxiliaryPoints[1].Z + distance);
            point_3 = new Point3D(auxiliaryPoints[5].X + distance, auxiliaryPoints[5].Y - distance, auxiliaryPoints[5].Z);
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_1, green, 3, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_2, green, 3, true));
            faces.Add(new Rectangular3DFace(point_2, point_3, green, 3, true));
            faces.Add(new Rectangular3DFace(point_3, point_1, green, 3, true));
            faces.Add(new Rectangular3DFace(point_2, point_1, green, 3, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_3, green, 3, true));

            auxiliaryPoint = new Point3D(nadirPointView.X, idealPointView.Y, idealPointView.Z);
            // The third green sub-box runs toward corner (nadir X, ideal Y, ideal Z). Here X is
            // shifted down by distance, because this box lies below the point on X.
            point_1 = new Point3D(auxiliaryPoints[5].X - distance, auxiliaryPoints[5].Y + distance, auxiliaryPoints[5].Z);
            point_2 = new Point3D(auxiliaryPoints[0].X, auxiliaryPoints[0].Y + distance, auxiliaryPoints[0].Z + distance);
            point_3 = new Point3D(auxiliaryPoints[3].X - distance, auxiliaryPoints[3].Y, auxiliaryPoints[3].Z + distance);
            faces.Add(new Rectangular3DFace(point_1, point_2, green, 3, true));
            faces.Add(new Rectangular3DFace(point_1, point_3, green, 3, true));
            faces.Add(new Rectangular3DFace(point_3, auxiliaryPoint, green, 3, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_2, green, 3, true));
            faces.Add(new Rectangular3DFace(point_2, point_3, green, 3, true));
            faces.Add(new Rectangular3DFace(point_1, auxiliaryPoint, green, 3, true));

            // Yellow
            auxiliaryPoint = new Point3D(idealPointView.X, nadirPointView.Y, nadirPointView.Z);
            // Yellow sub-boxes run toward corners that lie above the point on only one axis,
            // beginning with (ideal X, nadir Y, nadir Z). They carry hierarchy 2.
            point_1 = new Point3D(auxiliaryPoints[2].X + distance, auxiliaryPoints[2].Y, auxiliaryPoints[2].Z - distance);
            point_2 = new Point3D(auxiliaryPoints[1].X, auxiliaryPoints[1].Y - distance, auxiliaryPoints[1].Z - distance);
            point_3 = new Point3D(auxiliaryPoints[4].X + distance, auxiliaryPoints[4].Y - distance, auxiliaryPoints[4].Z);
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_1, yellow, 2, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_2, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_2, point_3, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_3, point_1, yellow, 2, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_3, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_2, point_1, yellow, 2, true));

            auxiliaryPoint = new Point3D(nadirPointView.X, idealPointView.Y, nadirPointView.Z);
            // Yellow sub-box toward (nadir X, ideal Y, nadir Z); only its Y side lies above the
            // point.
            point_1 = new Point3D(auxiliaryPoints[4].X - distance, auxiliaryPoints[4].Y + distance, auxiliaryPoints[4].Z);
            point_2 = new Point3D(auxiliaryPoints[0].X, auxiliaryPoints[0].Y + distance, auxiliaryPoints[0].Z - distance);
            point_3 = new Point3D(auxiliaryPoints[3].X - distance, auxiliaryPoints[3].Y, auxiliaryPoints[3].Z - distance);
            faces.Add(new Rectangular3DFace(point_1, point_2, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_1, point_3, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_3, auxiliaryPoint, yellow, 2, true));
            faces.Add(new Rectangular3DFace(auxiliaryPoint, point_2, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_1, auxiliaryPoint, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_2, point_3, yellow, 2, true));

            auxiliaryPoint = new Point3D(nadirPointView.X, nadirPointView.Y, idealPointView.Z);
            // Yellow sub-box toward (nadir X, nadir Y, ideal Z); only its Z side lies above the
            // point.
            point_1 = new Point3D(auxiliaryPoints[2].X - distance, auxiliaryPoints[2].Y, auxiliaryPoints[2].Z + distance);
            point_2 = new Point3D(auxiliaryPoints[5].X - distance, auxiliaryPoints[5].Y - distance, auxiliaryPoints[5].Z);
            point_3 = new Point3D(auxiliaryPoints[0].X, auxiliaryPoints[0].Y - distance, auxiliaryPoints[0].Z + distance);
            faces.Add(new Rectangular3DFace(point_1, auxiliaryPoint, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_1, point_2, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_2, point_3, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_3, auxiliaryPoint, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_1, point_3, yellow, 2, true));
            faces.Add(new Rectangular3DFace(point_2, auxiliaryPoint, yellow, 2, true));

            // Red
            point_1 = new Point3D(auxiliaryPoints[1].X, auxiliaryPoints[1].Y + distance, auxiliaryPoints[1].Z + distance);
            // The two red sub-boxes reach the Ideal corner and, further down, the Nadir corner, so
            // the view corners themselves are their far corners. They carry hierarchy 1.
            point_2 = new Point3D(auxiliaryPoints[5].X + distance, auxiliaryPoints[5].Y + distance, auxiliaryPoints[5].Z);
            point_3 = new Point3D(auxiliaryPoints[3].X + distance, auxiliaryPoints[3].Y, auxiliaryPoints[3].Z + distance);
            faces.Add(new Rectangular3DFace(point_1, point_2, red, 1, true));
            faces.Add(new Rectangular3DFace(point_1, idealPointView, red, 1, true));
            faces.Add(new Rectangular3DFace(idealPointView, point_3, red, 1, true));
            faces.Add(new Rectangular3DFace(point_3, point_2, red, 1, true));
            faces.Add(new Rectangular3DFace(point_1, point_3, red, 1, true));
            faces.Add(new Rectangular3DFace(idealPointView, point_2, red, 1, true));

            point_1 = new Point3D(auxiliaryPoints[2].X - distance, auxiliaryPoints[2].Y, auxiliaryPoints[2].Z - distance);
            point_2 = new Point3D(auxiliaryPoints[4].X - distance, auxiliaryPoints[4].Y - distance, auxiliaryPoints[4].Z);
            point_3 = new Point3D(auxiliaryPoints[0].X, auxiliaryPoints[0].Y - distance, auxiliaryPoints[0].Z - distance);
            faces.Add(new Rectangular3DFace(point_1, nadirPointView, red, 1, true));
            faces.Add(new Rectangular3DFace(point_1, point_2, red, 1, true));
            faces.Add(new Rectangular3DFace(point_2, point_3, red, 1, true));
            faces.Add(new Rectangular3DFace(point_3, nadirPointView, red, 1, true));
            faces.Add(new Rectangular3DFace(point_2, nadirPointView, red, 1, true));
            faces.Add(new Rectangular3DFace(point_3, point_1, red, 1, true));
            // BuildObject runs before the red flags are cleared, so this first split draws all 48
            // faces. The loop below changes only the flags that the next rebuild reads.
            BuildObject();

            for (int i = 0; i < faces.Count; i++)
            {
                if (faces[i].ColourHierarchy == 1) { faces[i].IsDisplayed = false; }
            }
        }

        /// <summary>
        /// Re-splits the current faces at a new work-scale point. Each face is classified by the
        /// coordinate its two corners share (X first, then Y, then Z) and its rectangle is compared
        /// with the point on the other two axes. Inside on both axes cuts it into four pieces round
        /// the point, inside on one axis cuts it into two, and outside on both keeps it whole.
        /// Every piece is recoloured with ObtainFaceColour. When no other face lies between the
        /// face and the point, a copy is also laid in the plane through the point. Replaced faces
        /// are removed, the pieces are appended and the shape is rebuilt.
        /// </summary>
        private void BuildRemainingStepsObject(Point3D point)
        {
            // generatedFaces collects the new pieces and indexesToBeRemoved the faces they
            // replace. The faces list is not changed inside the loop, so each scan over j sees the
            // shape as it was before this point.
            List<Rectangular3DFace> generatedFaces = new List<Rectangular3DFace>();
            List<int> indexesToBeRemoved = new List<int>();

            for (int i = 0; i < faces.Count; i++)
            {
                // X branch: the face lies in a plane of constant X, and its rectangle spans Y and
                // Z.
                if (faces[i].Point1.X == faces[i].Point2.X)
                {
                    bool turnVisible = true;
                    double coordinateX = point.X;
                    // The copy plane lies distance from the point, on the same side as the face.
                    // For a face at x = 100 and a point at x = 40 it is 40.0005; for a face at x =
                    // 0 it is 39.9995.
                    coordinateX += faces[i].Point1.X > point.X ? distance : -distance;
                    // tempMin and tempMax are the rectangle's low and high corners on Y and Z. The
                    // two _NotEqual corners form the other diagonal: high Y with low Z, and low Y
                    // with high Z.
                    Point3D tempMax = new Point3D(faces[i].Point1.X, Math.Max(faces[i].Point1.Y, faces[i].Point2.Y), Math.Max(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMin = new Point3D(faces[i].Point1.X, Math.Min(faces[i].Point1.Y, faces[i].Point2.Y), Math.Min(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMax_NotEqual = new Point3D(faces[i].Point1.X, Math.Max(faces[i].Point1.Y, faces[i].Point2.Y), Math.Min(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMin_NotEqual = new Point3D(faces[i].Point1.X, Math.Min(faces[i].Point1.Y, faces[i].Point2.Y), Math.Max(faces[i].Point1.Z, faces[i].Point2.Z));
                    // Centre of the rectangle; the blocking test looks for another face that
                    // covers it.
                    Point3D midpoint = tempMin + ((tempMax - tempMin) * 0.5);

                    // Case one: the point projects inside the rectangle on both Y and Z.
                    if (point.Y >= tempMin.Y && point.Y <= tempMax.Y && point.Z >= tempMin.Z && point.Z <= tempMax.Z)
                    {
                        // The face is blocked when another face's rectangle covers this face's
                        // centre on Y and Z and that face's X, read from its first corner, lies
                        // strictly between the point and this face. A blocked face still gets its
                        // in-place pieces, but no copies go into the point's plane.
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.X > point.X && faces[j].Point1.X < faces[i].Point1.X) || (faces[j].Point1.X < point.X && faces[j].Point1.X > faces[i].Point1.X))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        // Four pieces, one per rectangle corner, each running from its corner to
                        // the point shifted by distance toward that corner, so a gap of 2 *
                        // distance is left round the point. This first piece runs from the high
                        // corner to (point.Y + distance, point.Z + distance).
                        Point3D point1 = new Point3D(faces[i].Point1.X, point.Y + distance, point.Z + distance);
                        // ObtainFaceColour fills in only colour, hierarchy and displayed flag; the
                        // corners are set just after. The colour is judged from the piece's outer
                        // corner, so pieces on different sides of the point can get different
                        // colours.
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            // The copy keeps the piece's Y and Z span but moves to coordinateX.
                            // point1 is a Point3D struct, so changing its X here leaves the piece
                            // already stored unchanged.
                            point1.X = coordinateX;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMax.Y, tempMax.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        // The low-corner piece ends at (point.Y - distance, point.Z - distance).
                        point1 = new Point3D(faces[i].Point1.X, point.Y - distance, point.Z - distance);
                        face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.X = coordinateX;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMin.Y, tempMin.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        // The two mixed corners give the remaining pieces: high Y with low Z, then
                        // low Y with high Z.
                        point1 = new Point3D(faces[i].Point1.X, point.Y + distance, point.Z - distance);
                        face1 = ObtainFaceColour(tempMax_NotEqual, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax_NotEqual;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.X = coordinateX;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMax_NotEqual.Y, tempMax_NotEqual.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(faces[i].Point1.X, point.Y - distance, point.Z + distance);
                        face1 = ObtainFaceColour(tempMin_NotEqual, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin_NotEqual;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.X = coordinateX;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMin_NotEqual.Y, tempMin_NotEqual.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }

                        // The face is replaced by its pieces. continue skips the later cases,
                        // which could also match when the point lies exactly on an edge of the
                        // rectangle.
                        indexesToBeRemoved.Add(i);

                        continue;
                    }

                    // Case two: the point is at or beyond the rectangle on Y but within it on Z,
                    // so the face is cut in two along z = point.Z.
                    if (((point.Y >= tempMin.Y && point.Y >= tempMax.Y) || (point.Y <= tempMin.Y && point.Y <= tempMax.Y)) && (point.Z >= tempMin.Z && point.Z <= tempMax.Z))
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.X > point.X && faces[j].Point1.X < faces[i].Point1.X) || (faces[j].Point1.X < point.X && faces[j].Point1.X > faces[i].Point1.X))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        // The upper piece runs from tempMax across the full Y span down to z =
                        // point.Z + distance; the lower one runs from tempMin up to z = point.Z -
                        // distance.
                        Point3D point1 = new Point3D(faces[i].Point1.X, tempMin.Y, point.Z + distance);
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.X = coordinateX;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMax.Y, tempMax.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(faces[i].Point1.X, tempMax.Y, point.Z - distance);
                        face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.X = coordinateX;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMin.Y, tempMin.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }

                    // Case three: within the rectangle on Y, at or beyond it on Z. The face is cut
                    // in two along y = point.Y.
                    if (point.Y >= tempMin.Y && point.Y <= tempMax.Y)
                    {
                        if ((point.Z >= tempMin.Z && point.Z >= tempMax.Z) || (point.Z <= tempMin.Z && point.Z <= tempMax.Z))
                        {
                            for (int j = 0; j < faces.Count; j++)
                            {
                                if (i != j)
                                {
                                    if (midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                    {
                                        if ((faces[j].Point1.X > point.X && faces[j].Point1.X < faces[i].Point1.X) || (faces[j].Point1.X < point.X && faces[j].Point1.X > faces[i].Point1.X))
                                        { turnVisible = false; break; }
                                    }
                                }
                            }
                            // The two pieces take the full Z span and meet the point's Y plane at
                            // point.Y + distance and point.Y - distance.
                            Point3D point1 = new Point3D(faces[i].Point1.X, point.Y + distance, tempMin.Z);
                            Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            face1.Point1 = tempMax;
                            face1.Point2 = point1;
                            generatedFaces.Add(face1);
                            if (turnVisible)
                            {
                                point1.X = coordinateX;
                                Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMax.Y, tempMax.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                                generatedFaces.Add(face2);
                            }
                            point1 = new Point3D(faces[i].Point1.X, point.Y - distance, tempMax.Z);
                            face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            face1.Point1 = tempMin;
                            face1.Point2 = point1;
                            generatedFaces.Add(face1);
                            if (turnVisible)
                            {
                                point1.X = coordinateX;
                                Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(coordinateX, tempMin.Y, tempMin.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                                generatedFaces.Add(face2);
                            }

                            indexesToBeRemoved.Add(i);

                            continue;
                        }
                    }

                    // Case four: beyond the rectangle on both Y and Z. The face is not cut, only
                    // recoloured from its high corner, and a copy of the whole face goes into the
                    // point's plane unless it is blocked.
                    if (((point.Y >= tempMin.Y && point.Y >= tempMax.Y) || (point.Y <= tempMin.Y && point.Y <= tempMax.Y)) && ((point.Z >= tempMin.Z && point.Z >= tempMax.Z) || (point.Z <= tempMin.Z && point.Z <= tempMax.Z)))
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.X > point.X && faces[j].Point1.X < faces[i].Point1.X) || (faces[j].Point1.X < point.X && faces[j].Point1.X > faces[i].Point1.X))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = tempMin;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            face1 = new Rectangular3DFace(new Point3D(coordinateX, tempMax.Y, tempMax.Z), new Point3D(coordinateX, tempMin.Y, tempMin.Z), face1.Colour, face1.ColourHierarchy);
                            generatedFaces.Add(face1);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }
                }
                else if (faces[i].Point1.Y == faces[i].Point2.Y)
                {
                    bool turnVisible = true;
                    double coordinateY = point.Y;
                    coordinateY += faces[i].Point1.Y > point.Y ? distance : -distance;
                    Point3D tempMax = new Point3D(Math.Max(faces[i].Point1.X, faces[i].Point2.X), faces[i].Point1.Y, Math.Max(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMin = new Point3D(Math.Min(faces[i].Point1.X, faces[i].Point2.X), faces[i].Point1.Y, Math.Min(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMax_NotEqual = new Point3D(Math.Max(faces[i].Point1.X, faces[i].Point2.X), faces[i].Point1.Y, Math.Min(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMin_NotEqual = new Point3D(Math.Min(faces[i].Point1.X, faces[i].Point2.X), faces[i].Point1.Y, Math.Max(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D midpoint = tempMin + ((tempMax - tempMin) * 0.5);

                    // Case one for a Y-plane face: the point projects inside the rectangle on both
                    // X and Z, giving four corner pieces.
                    if (point.X >= tempMin.X && point.X <= tempMax.X && point.Z >= tempMin.Z && point.Z <= tempMax.Z)
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.Y > point.Y && faces[j].Point1.Y < faces[i].Point1.Y) || (faces[j].Point1.Y < point.Y && faces[j].Point1.Y > faces[i].Point1.Y))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        // First piece: from the high X-Z corner to (point.X + distance, point.Z +
                        // distance) in the face's own Y plane.
                        Point3D point1 = new Point3D(point.X + distance, faces[i].Point1.Y, point.Z + distance);
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Y = coordinateY;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax.X, coordinateY, tempMax.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(point.X - distance, faces[i].Point1.Y, point.Z - distance);
                        face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Y = coordinateY;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin.X, coordinateY, tempMin.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(point.X + distance, faces[i].Point1.Y, point.Z - distance);
                        face1 = ObtainFaceColour(tempMax_NotEqual, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax_NotEqual;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Y = coordinateY;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax_NotEqual.X, coordinateY, tempMax_NotEqual.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(point.X - distance, faces[i].Point1.Y, point.Z + distance);
                        face1 = ObtainFaceColour(tempMin_NotEqual, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin_NotEqual;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Y = coordinateY;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin_NotEqual.X, coordinateY, tempMin_NotEqual.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }

                    // tempMin_NotEqual.X equals tempMin.X, so this is the same at-or-beyond test
                    // on X as in the other branches. The face is then cut along z = point.Z.
                    if (((point.X >= tempMin_NotEqual.X && point.X >= tempMax.X) || (point.X <= tempMin_NotEqual.X && point.X <= tempMax.X)) && (point.Z >= tempMin.Z && point.Z <= tempMax.Z))
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.Y > point.Y && faces[j].Point1.Y < faces[i].Point1.Y) || (faces[j].Point1.Y < point.Y && faces[j].Point1.Y > faces[i].Point1.Y))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        Point3D point1 = new Point3D(tempMin_NotEqual.X, faces[i].Point1.Y, point.Z + distance);
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Y = coordinateY;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax.X, coordinateY, tempMax.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(tempMax.X, faces[i].Point1.Y, point.Z - distance);
                        face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Y = coordinateY;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin.X, coordinateY, tempMin.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }

                    // Case three for a Y-plane face: within on X and beyond on Z, so the face is
                    // cut along x = point.X.
                    if (point.X >= tempMin.X && point.X <= tempMax.X)
                    {
                        if ((point.Z >= tempMin.Z && point.Z >= tempMax.Z) || (point.Z <= tempMin.Z && point.Z <= tempMax.Z))
                        {
                            for (int j = 0; j < faces.Count; j++)
                            {
                                if (i != j)
                                {
                                    if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                    {
                                        if ((faces[j].Point1.Y > point.Y && faces[j].Point1.Y < faces[i].Point1.Y) || (faces[j].Point1.Y < point.Y && faces[j].Point1.Y > faces[i].Point1.Y))
                                        { turnVisible = false; break; }
                                    }
                                }
                            }
                            Point3D point1 = new Point3D(point.X + distance, faces[i].Point1.Y, tempMin.Z);
                            Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            face1.Point1 = tempMax;
                            face1.Point2 = point1;
                            generatedFaces.Add(face1);
                            if (turnVisible)
                            {
                                point1.Y = coordinateY;
                                Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax.X, coordinateY, tempMax.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                                generatedFaces.Add(face2);
                            }
                            point1 = new Point3D(point.X - distance, faces[i].Point1.Y, tempMax.Z);
                            face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            face1.Point1 = tempMin;
                            face1.Point2 = point1;
                            generatedFaces.Add(face1);
                            if (turnVisible)
                            {
                                point1.Y = coordinateY;
                                Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin.X, coordinateY, tempMin.Z), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                                generatedFaces.Add(face2);
                            }

                            indexesToBeRemoved.Add(i);

                            continue;
                        }
                    }

                    // Case four for a Y-plane face: beyond on both X and Z. The face is recoloured
                    // whole and copied into the plane y = coordinateY unless blocked.
                    if (((point.X >= tempMin.X && point.X >= tempMax.X) || (point.X <= tempMin.X && point.X <= tempMax.X)) && ((point.Z >= tempMin.Z && point.Z >= tempMax.Z) || (point.Z <= tempMin.Z && point.Z <= tempMax.Z)))
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.Y > point.Y && faces[j].Point1.Y < faces[i].Point1.Y) || (faces[j].Point1.Y < point.Y && faces[j].Point1.Y > faces[i].Point1.Y))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = tempMin;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            face1 = new Rectangular3DFace(new Point3D(tempMax.X, coordinateY, tempMax.Z), new Point3D(tempMin.X, coordinateY, tempMin.Z), face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face1);
                        }

                        indexesToBeRemoved.Add(i);
                    }
                }
                else if (faces[i].Point1.Z == faces[i].Point2.Z)
                {
                    bool turnVisible = true;
                    double coordinateZ = point.Z;
                    coordinateZ += faces[i].Point1.Z > point.Z ? distance : -distance;
                    Point3D tempMax = new Point3D(Math.Max(faces[i].Point1.X, faces[i].Point2.X), Math.Max(faces[i].Point1.Y, faces[i].Point2.Y), faces[i].Point1.Z);
                    Point3D tempMin = new Point3D(Math.Min(faces[i].Point1.X, faces[i].Point2.X), Math.Min(faces[i].Point1.Y, faces[i].Point2.Y), faces[i].Point1.Z);
                    Point3D tempMax_NotEqual = new Point3D(Math.Max(faces[i].Point1.X, faces[i].Point2.X), Math.Min(faces[i].Point1.Y, faces[i].Point2.Y), faces[i].Point1.Z);
                    Point3D tempMin_NotEqual = new Point3D(Math.Min(faces[i].Point1.X, faces[i].Point2.X), Math.Max(faces[i].Point1.Y, faces[i].Point2.Y), faces[i].Point1.Z);
                    Point3D midpoint = tempMin + ((tempMax - tempMin) * 0.5);

                    // Case one for a Z-plane face: the point projects inside the rectangle on X
                    // and Y, giving four corner pieces.
                    if (point.X >= tempMin.X && point.X <= tempMax.X && point.Y >= tempMin.Y && point.Y <= tempMax.Y)
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y))
                                {
                                    if ((faces[j].Point1.Z > point.Z && faces[j].Point1.Z < faces[i].Point1.Z) || (faces[j].Point1.Z < point.Z && faces[j].Point1.Z > faces[i].Point1.Z))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        Point3D point1 = new Point3D(point.X + distance, point.Y + distance, faces[i].Point1.Z);
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Z = coordinateZ;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax.X, tempMax.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(point.X - distance, point.Y - distance, faces[i].Point1.Z);
                        face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Z = coordinateZ;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin.X, tempMin.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(point.X + distance, point.Y - distance, faces[i].Point1.Z);
                        face1 = ObtainFaceColour(tempMax_NotEqual, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax_NotEqual;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Z = coordinateZ;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax_NotEqual.X, tempMax_NotEqual.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(point.X - distance, point.Y + distance, faces[i].Point1.Z);
                        face1 = ObtainFaceColour(tempMin_NotEqual, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin_NotEqual;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Z = coordinateZ;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin_NotEqual.X, tempMin_NotEqual.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }

                    // Case two for a Z-plane face: at or beyond on X, within on Y, so the face is
                    // cut along y = point.Y.
                    if (((point.X >= tempMin_NotEqual.X && point.X >= tempMax.X) || (point.X <= tempMin_NotEqual.X && point.X <= tempMax.X)) && (point.Y >= tempMin.Y && point.Y <= tempMax.Y))
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y))
                                {
                                    if ((faces[j].Point1.Z > point.Z && faces[j].Point1.Z < faces[i].Point1.Z) || (faces[j].Point1.Z < point.Z && faces[j].Point1.Z > faces[i].Point1.Z))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        Point3D point1 = new Point3D(tempMin.X, point.Y + distance, faces[i].Point1.Z);
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Z = coordinateZ;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax.X, tempMax.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }
                        point1 = new Point3D(tempMax.X, point.Y - distance, faces[i].Point1.Z);
                        face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMin;
                        face1.Point2 = point1;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            point1.Z = coordinateZ;
                            Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin.X, tempMin.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face2);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }

                    // Case three for a Z-plane face: within on X, beyond on Y, so the face is cut
                    // along x = point.X.
                    if (point.X >= tempMin.X && point.X <= tempMax.X)
                    {
                        if ((point.Y >= tempMin.Y && point.Y >= tempMax.Y) || (point.Y <= tempMin.Y && point.Y <= tempMax.Y))
                        {
                            for (int j = 0; j < faces.Count; j++)
                            {
                                if (i != j)
                                {
                                    if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y))
                                    {
                                        if ((faces[j].Point1.Z > point.Z && faces[j].Point1.Z < faces[i].Point1.Z) || (faces[j].Point1.Z < point.Z && faces[j].Point1.Z > faces[i].Point1.Z))
                                        { turnVisible = false; break; }
                                    }
                                }
                            }
                            Point3D point1 = new Point3D(point.X + distance, tempMin.Y, faces[i].Point1.Z);
                            Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            face1.Point1 = tempMax;
                            face1.Point2 = point1;
                            generatedFaces.Add(face1);
                            if (turnVisible)
                            {
                                point1.Z = coordinateZ;
                                Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMax.X, tempMax.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                                generatedFaces.Add(face2);
                            }
                            point1 = new Point3D(point.X - distance, tempMax.Y, faces[i].Point1.Z);
                            face1 = ObtainFaceColour(tempMin, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            face1.Point1 = tempMin;
                            face1.Point2 = point1;
                            generatedFaces.Add(face1);
                            if (turnVisible)
                            {
                                point1.Z = coordinateZ;
                                Rectangular3DFace face2 = new Rectangular3DFace(new Point3D(tempMin.X, tempMin.Y, coordinateZ), point1, face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                                generatedFaces.Add(face2);
                            }

                            indexesToBeRemoved.Add(i);

                            continue;
                        }
                    }

                    // Case four for a Z-plane face: beyond on both X and Y. The face is recoloured
                    // whole and copied into the plane z = coordinateZ unless blocked.
                    if (((point.X >= tempMin.X && point.X >= tempMax.X) || (point.X <= tempMin.X && point.X <= tempMax.X)) && ((point.Y >= tempMin.Y && point.Y >= tempMax.Y) || (point.Y <= tempMin.Y && point.Y <= tempMax.Y)))
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.X >= Math.Min(faces[j].Point1.X, faces[j].Point2.X) && midpoint.X <= Math.Max(faces[j].Point1.X, faces[j].Point2.X) && midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y))
                                {
                                    if ((faces[j].Point1.Z > point.Z && faces[j].Point1.Z < faces[i].Point1.Z) || (faces[j].Point1.Z < point.Z && faces[j].Point1.Z > faces[i].Point1.Z))
                                    { turnVisible = false; break; }
                                }
                            }
                        }
                        Rectangular3DFace face1 = ObtainFaceColour(tempMax, point, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                        face1.Point1 = tempMax;
                        face1.Point2 = tempMin;
                        generatedFaces.Add(face1);
                        if (turnVisible)
                        {
                            face1 = new Rectangular3DFace(new Point3D(tempMax.X, tempMax.Y, coordinateZ), new Point3D(tempMin.X, tempMin.Y, coordinateZ), face1.Colour, face1.ColourHierarchy, face1.IsDisplayed);
                            generatedFaces.Add(face1);
                        }

                        indexesToBeRemoved.Add(i);
                    }
                }
            }

            // The removals run in ascending order, and each one moves later faces down a place,
            // which is why i is subtracted. Indexes 2 and 5 become RemoveAt(2) and then
            // RemoveAt(4).
            indexesToBeRemoved.Sort();
            for (int i = 0; i < indexesToBeRemoved.Count; i++) { faces.RemoveAt(indexesToBeRemoved[i] - i); }
            // The pieces are appended only after the removals, so the recorded indexes still
            // pointed at the old faces.
            faces.AddRange(generatedFaces);
            // Every non-red face is flagged for drawing. Red faces keep the flag copied from the
            // face they came from.
            for (int i = 0; i < faces.Count; i++)
            { if (faces[i].ColourHierarchy != 1) { faces[i].IsDisplayed = true; } }

            // BuildObject appends the new shape as the last viewport child. DrawNewPoint
            // afterwards resets the flags that the next rebuild copies.
            BuildObject();
        }

        private void BuildRemainingStepsObjectExploredRegion(Point3D point1, Point3D point2)
        {
            List<Rectangular3DFace> generatedFaces = new List<Rectangular3DFace>();
            List<int> indexesToBeRemoved = new List<int>();

            for (int i = 0; i < faces.Count; i++)
            {
                if (faces[i].Point1.X == faces[i].Point2.X)
                {
                    bool turnVisible = true;
                    Point3D tempMax = new Point3D(faces[i].Point1.X, Math.Max(faces[i].Point1.Y, faces[i].Point2.Y), Math.Max(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMin = new Point3D(faces[i].Point1.X, Math.Min(faces[i].Point1.Y, faces[i].Point2.Y), Math.Min(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMax_NotEqual = new Point3D(faces[i].Point1.X, Math.Max(faces[i].Point1.Y, faces[i].Point2.Y), Math.Min(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D tempMin_NotEqual = new Point3D(faces[i].Point1.X, Math.Min(faces[i].Point1.Y, faces[i].Point2.Y), Math.Max(faces[i].Point1.Z, faces[i].Point2.Z));
                    Point3D min = new Point3D(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Min(point1.Z, point2.Z));
                    Point3D max = new Point3D(Math.Max(point1.X, point2.X), Math.Max(point1.Y, point2.Y), Math.Max(point1.Z, point2.Z));
                    double coordinateX_min = min.X;
                    double coordinateX_max = max.X;
                    coordinateX_min += faces[i].Point1.X > min.X ? distance : -distance;
                    coordinateX_max += faces[i].Point1.X > max.X ? distance : -distance;
                    Point3D midpoint = tempMin + ((tempMax - tempMin) * 0.5);

                    if (min.Y >= tempMin.Y && min.Y <= tempMax.Y && min.Z >= tempMin.Z && min.Z <= tempMax.Z && max.Y >= tempMin.Y && max.Y <= tempMax.Y && max.Z >= tempMin.Z && max.Z <= tempMax.Z)
                    {
                        for (int j = 0; j < faces.Count; j++)
                        {
                            if (i != j)
                            {
                                if (midpoint.Y >= Math.Min(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Y <= Math.Max(faces[j].Point1.Y, faces[j].Point2.Y) && midpoint.Z >= Math.Min(faces[j].Point1.Z, faces[j].Point2.Z) && midpoint.Z <= Math.Max(faces[j].Point1.Z, faces[j].Point2.Z))
                                {
                                    if ((faces[j].Point1.X > min.X && faces[j].Point1.X < faces[i].Point1.X) || (faces[j].Point1.X < min.X && faces[j].Point1.X > faces[i].Point1.X))
                                    { turnVisible = false; break; }
                                }
                            }
                        }

                        Point3D cornerPoint1; Rectangular3DFace face1;
                        if (turnVisible)
                        {
                            cornerPoint1 = new Point3D(faces[i].Point1.X, min.Y - distance, max.Z + distance);
                            face1 = new Rectangular3DFace(tempMin_NotEqual, cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            face1 = new Rectangular3DFace(new Point3D(coordinateX_min, tempMin_NotEqual.Y, tempMin_NotEqual.Z), cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, min.Y + distance, max.Z + distance);
                            Point3D cornerPoint2 = new Point3D(faces[i].Point1.X, max.Y - distance, tempMax.Z);
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            cornerPoint2.X = coordinateX_min;
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, max.Y + distance, max.Z + distance);
                            face1 = new Rectangular3DFace(tempMax, cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            face1 = new Rectangular3DFace(new Point3D(coordinateX_min, tempMax.Y, tempMax.Z), cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, min.Y - distance, min.Z + distance);
                            cornerPoint2 = new Point3D(faces[i].Point1.X, tempMin.Y, max.Z - distance);
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            cornerPoint2.X = coordinateX_min;
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, min.Y + distance, min.Z + distance);
                            cornerPoint2 = new Point3D(faces[i].Point1.X, max.Y - distance, max.Z - distance);
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, max.Y + distance, min.Z + distance);
                            cornerPoint2 = new Point3D(faces[i].Point1.X, tempMax.Y, max.Z - distance);
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            cornerPoint2.X = coordinateX_min;
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);


                            cornerPoint1 = new Point3D(faces[i].Point1.X, min.Y - distance, min.Z - distance);
                            face1 = new Rectangular3DFace(tempMin, cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            face1 = new Rectangular3DFace(new Point3D(coordinateX_min, tempMin.Y, tempMin.Z), cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, min.Y + distance, min.Z - distance);
                            cornerPoint2 = new Point3D(faces[i].Point1.X, max.Y - distance, tempMax_NotEqual.Z);
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            cornerPoint2.X = coordinateX_min;
                            face1 = new Rectangular3DFace(cornerPoint1, cornerPoint2, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);

                            cornerPoint1 = new Point3D(faces[i].Point1.X, max.Y + distance, min.Z - distance);
                            face1 = new Rectangular3DFace(tempMax_NotEqual, cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                            cornerPoint1.X = coordinateX_min;
                            face1 = new Rectangular3DFace(new Point3D(coordinateX_min, tempMax_NotEqual.Y, tempMax_NotEqual.Z), cornerPoint1, faces[i].Colour, faces[i].ColourHierarchy, faces[i].IsDisplayed);
                            generatedFaces.Add(face1);
                        }

                        indexesToBeRemoved.Add(i);

                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Draws every displayed face into one ModelVisual3D appended to the viewport. The faces go
        /// in grouped by hierarchy: green (3) first, then yellow (2), then red (1). Each fill's
        /// opacity is bound to the slider of its colour. The previous shape is not removed here;
        /// DrawNewPoint does that before calling.
        /// </summary>
        private void BuildObject()
        {
            ModelVisual3D currentVisual = new ModelVisual3D();

            for (int j = 3; j > 0; j--)
            {
                for (int i = 0; i < faces.Count; i++)
                {
                    if (faces[i].IsDisplayed && faces[i].ColourHierarchy == j)
                    {
                        RectangleVisual3D rectangle = faces[i].Build();

                        // Each rectangle gets its own binding, so one slider drives the opacity of
                        // every face of its colour together.
                        if (faces[i].ColourHierarchy == 1) { BindBrushOpacityProperty(rectangle.Fill, sliderRed); }
                        else if (faces[i].ColourHierarchy == 2) { BindBrushOpacityProperty(rectangle.Fill, sliderYellow); }
                        else if (faces[i].ColourHierarchy == 3) { BindBrushOpacityProperty(rectangle.Fill, sliderGreen); }

                        currentVisual.Children.Add(rectangle);
                    }
                }
            }

            // Add object to the viewport.
            viewport.Children.Add(currentVisual);
        }

        /// <summary>
        /// Binds the brush's Opacity to the slider's Value, so the opacity follows the slider from
        /// then on without any event handler.
        /// </summary>
        private void BindBrushOpacityProperty(Brush brush, Slider slider)
        {
            Binding opacityBindingSlider = new Binding();
            opacityBindingSlider.Source = slider;
            opacityBindingSlider.Path = new PropertyPath("Value");
            BindingOperations.SetBinding(brush, Brush.OpacityProperty, opacityBindingSlider);
        }

        /// <summary>
        /// Adds a clickable black box with sides of length size, centred on a work-scale point;
        /// DrawNewPoint passes 2. A click opens the matching solution, and hovering shows a hand
        /// cursor. The marker is appended, so it becomes the last viewport child.
        /// </summary>
        private void BuildPoint(Point3D point, double size)
        {
            MeshBuilder meshBuilder = new MeshBuilder();
            ModelUIElement3D object3DUI = new ModelUIElement3D();

            // Define the main properties of the element as per user preference.
            meshBuilder.AddBox(point, size, size, size);
            GeometryModel3D object3D = new GeometryModel3D(meshBuilder.ToMesh(false), Materials.Black);
            object3DUI.Model = object3D;
            object3DUI.MouseDown += ModelElementMouseDown;
            object3DUI.MouseEnter += ModelElementMouseEnter;
            object3DUI.MouseLeave += ModelElementMouseLeave;

            // Add element to the viewport.
            viewport.Children.Add(object3DUI);
        }

        /// <summary>
        /// Finds the solution behind a clicked marker. The centre of the marker's bounds gives back
        /// its work-scale point, which is converted to user units and compared with each solution's
        /// objective values within the margin of AreDoubleValuesEqual. A later match overwrites an
        /// earlier one. With no match, index stays 0 and the first solution opens.
        /// </summary>
        private void ModelElementMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                int index = 0;
                Point3D point = new Point3D();
                Model3D model = (sender as ModelUIElement3D).Model;
                // The marker is a box centred on its point, so the middle of its bounds on each
                // axis is the point itself.
                point.X = model.Bounds.X + (model.Bounds.SizeX * 0.5);
                point.Y = model.Bounds.Y + (model.Bounds.SizeY * 0.5);
                point.Z = model.Bounds.Z + (model.Bounds.SizeZ * 0.5);
                point = ConvertRevertStandardScale(false, point, nadirPoint, idealPoint);
                for (int i = 0; i < currentSolutions.Count; i++)
                {
                    // All three objective values must match before the row is taken.
                    if (AreDoubleValuesEqual(currentSolutions[i].OFValues.X, point.X))
                    {
                        if (AreDoubleValuesEqual(currentSolutions[i].OFValues.Y, point.Y))
                        {
                            if (AreDoubleValuesEqual(currentSolutions[i].OFValues.Z, point.Z))
                            {
                                index = i;
                            }
                        }
                    }
                }

                // As the owner, this window keeps the solution window above it and closes it along
                // with itself. Show returns at once, so several solution windows can be open
                // together.
                WindowSolution window = new WindowSolution(currentSolutions[index])
                {
                    Owner = this,
                };
                window.Show();

                // Marking the event handled stops this MouseDown from bubbling further up the
                // element tree.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Determines whether or not two double values are equal and a given percentage margin.
        /// </summary>
        /// <param name="double1">The first double value.</param>
        /// <param name="double2">The second double value.</param>
        private bool AreDoubleValuesEqual(double double1, double double2)
        {
            // Below a magnitude of 1 the margin stops shrinking, so a value of 0 still matches
            // its rounded round trip through the work scale.
            double error = Math.Max(Math.Abs(double1), 1) * 0.00001;
            // For 250 the margin is 0.0025, so 250.002 matches and 250.003 does not; for 0.3 the
            // margin is 0.00001. The margin is taken from the first argument only.
            if (Math.Abs(double1 - double2) <= error) { return true; }
            return false;
        }

        private void ModelElementMouseEnter(object sender, MouseEventArgs e)
        {
            // The hand shows while the pointer is over a marker; MouseLeave restores the arrow.
            Cursor = Cursors.Hand;
        }

        private void ModelElementMouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Returns a face with only colour, hierarchy and displayed flag set; callers fill in the
        /// corners. The midpoint of previousFacePoint and point lies above the point on an axis
        /// exactly when previousFacePoint does, so axesAbove counts the axes on which the piece's
        /// outer corner lies above the new point. Corner (100, 100, 0) and point (40, 60, 30) give
        /// two axes above, hence green (3).
        /// </summary>
        private Rectangular3DFace ObtainFaceColour(Point3D previousFacePoint, Point3D point, byte previousFaceColourHierarchy, bool previousFaceIsDisplayed)
        {
            Point3D midpoint = new Point3D();
            byte axesAbove = 0;
            byte currentFaceColourHierarchy = 0;
            Rectangular3DFace newFace = new Rectangular3DFace();

            midpoint = previousFacePoint + ((point - previousFacePoint) * 0.5);
            if (midpoint.X > point.X) { axesAbove++; }
            if (midpoint.Y > point.Y) { axesAbove++; }
            if (midpoint.Z > point.Z) { axesAbove++; }
            if (axesAbove == 0 || axesAbove == 3) { currentFaceColourHierarchy = 1; }
            else if (axesAbove == 1) { currentFaceColourHierarchy = 2; }
            else if (axesAbove == 2) { currentFaceColourHierarchy = 3; }
            // A piece never ranks above the face it came from. Under a yellow parent a green
            // result drops to 2, and under a red parent every piece stays red.
            if (currentFaceColourHierarchy > previousFaceColourHierarchy) { currentFaceColourHierarchy = previousFaceColourHierarchy; }

            newFace.ColourHierarchy = currentFaceColourHierarchy;
            if (currentFaceColourHierarchy == 1) { newFace.Colour = red; }
            else if (currentFaceColourHierarchy == 2) { newFace.Colour = yellow; }
            else if (currentFaceColourHierarchy == 3) { newFace.Colour = green; }
            // The displayed flag is inherited, so pieces of a hidden face start hidden.
            newFace.IsDisplayed = previousFaceIsDisplayed;

            return newFace;
        }

        /// <summary>
        /// Adds a point typed into the three text boxes. The first accepted point becomes the Ideal
        /// Point. The second becomes the Nadir Point and must lie below the Ideal Point on each
        /// axis. Every later point must lie between the two and must not dominate or be dominated
        /// by an earlier explored point. An accepted point is stored in currentPoints, as a
        /// solution row and as a combo box entry. The Nadir Point builds the scene, and later
        /// points go to DrawNewPoint.
        /// </summary>
        private void buttonAddPoint_Click(object sender, RoutedEventArgs e)
        {
            double x, y, z;
            int count = currentPoints.Count;
            // Caps the list at 255 points, indexes 0 to 254; each index also fits the byte passed
            // to Point3DString below.
            if (count == 255)
            {
                MessageBox.Show("Maximum number of Points reached.");
                return;
            }
            // Check if the value inserted in the Text Boxes are numbers.
            if (double.TryParse(textBoxOF1.Text, out x))
            {
                // Each coordinate is parsed with the current culture's number format. The first
                // one that fails names its axis in the message at the end of its branch.
                if (double.TryParse(textBoxOF2.Text, out y))
                {
                    if (double.TryParse(textBoxOF3.Text, out z))
                    {
                        // Inserting the current generated Point.
                        string typePoint = "Ideal Point";
                        // The Nadir Point must pass verifyNadirPoint and later points verifyPoint.
                        // Any non-empty message rejects the point before anything is stored.
                        if (count == 1) { typePoint = "Nadir Point"; string message1 = verifyNadirPoint(new Point3D(x, y, z)); if (message1 != "") { MessageBox.Show(message1); return; } }
                        else if (count > 1) { typePoint = "Point"; string message1 = verifyPoint(new Point3D(x, y, z)); if (message1 != "") { MessageBox.Show(message1); return; } }
                        currentPoints.Add(new Point3D(x, y, z));
                        // The solution number is the row count plus one, for example 1 for the
                        // Ideal Point. LoadGraphicalRepresentation subtracts one from it to find
                        // the row again.
                        currentSolutions.Add(new Solution(currentSolutions.Count + 1, "Solution " + (currentSolutions.Count + 1).ToString(), new Point3D(x, y, z), ""));
                        currentPointsString.Add(new Point3DString(typePoint, Convert.ToByte(count), x, y, z));
                        // count is the index at which the point was just stored, so the combo item
                        // and SelectedIndex line up with currentPoints.
                        comboBoxPoints.Items.Add(currentPointsString[count].Text);
                        comboBoxPoints.SelectedIndex = count;
                        if (count == 0)
                        {
                            // Only the reference point and its rounded display values are set.
                            // Nothing is drawn until the Nadir Point arrives.
                            idealPoint = new Point3D(x, y, z);
                            txtbMaxOF1.Text = RoundNumber(x).ToString();
                            txtbMaxOF2.Text = RoundNumber(y).ToString();
                            txtbMaxOF3.Text = RoundNumber(z).ToString();
                            labelTip.Content = "Tip: " + usedTexts[1];
                            return;
                        }
                        else if (count == 1)
                        {
                            nadirPoint = new Point3D(x, y, z);
                            txtbMinOF1.Text = RoundNumber(x).ToString();
                            txtbMinOF2.Text = RoundNumber(y).ToString();
                            txtbMinOF3.Text = RoundNumber(z).ToString();

                            // Build Cartesian Coordinates
                            CartesianCoordinates3D cartesianCoordinates3D = new CartesianCoordinates3D();
                            // The axes are built between the view corners and given the user-unit
                            // Nadir and Ideal Points as well; the next statement puts them at
                            // viewport index 0.
                            cartesianCoordinates3D.BuildCartesianCoordinates3D(nadirPointView, idealPointView, 7.5, nadirPoint, idealPoint);
                            // Add cartesian coordinates to the viewport.
                            viewport.Children.Insert(0, cartesianCoordinates3D);

                            // Build frame
                            BuildFrame(nadirPointView, idealPointView, 0.25);

                            // Build first step object
                            BuildFirstStepObject();

                            // Reset camera
                            viewport.ResetCamera();

                            // currentStep becomes 1, so the next point goes to
                            // BuildSecondStepObject.
                            currentStep++;

                            // Once the box exists, the explore toolbar row opens to 40 pixels and
                            // region drawing is offered.
                            exploreTopMenu.Height = new GridLength(40, GridUnitType.Pixel);
                            tbtnDefineRegion.Visibility = Visibility.Visible;
                            labelTip.Content = "Tip: " + usedTexts[2];
                            return;
                        }
                        else
                        {
                            // Third and later points split the shape.
                            DrawNewPoint(new Point3D(x, y, z));
                            return;
                        }
                    }
                    else { MessageBox.Show("The value of the z-coordinate is incorrect."); }
                }
                else { MessageBox.Show("The value of the y-coordinate is incorrect."); }
            }
            else { MessageBox.Show("The value of the x-coordinate is incorrect."); }
        }

        /// <summary>
        /// Draws a third or later point, given in user units, and splits the explored space at
        /// it. Both an added point and a solution found by GLPK are drawn here.
        /// </summary>
        private void DrawNewPoint(Point3D point)
        {
            // Conversion to the work scale: with Nadir 0 and Ideal 200 on an axis, a value of 50
            // becomes 25.
            Point3D auxiliaryPoint = ConvertRevertStandardScale(true, point, nadirPoint, idealPoint);
            BuildPoint(auxiliaryPoint, 2);
            // The marker has just been appended after the current shape, so the child at Count - 2
            // is that shape: the green cube after the Nadir Point, or the last face model later
            // on. It is removed and the new marker stays.
            viewport.Children.RemoveAt(viewport.Children.Count - 2);
            // A region cube at index 2 is removed too, and the find-solution button is hidden, so
            // a region has to be drawn again for the new shape.
            if (hasRegion) { viewport.Children.RemoveAt(2); hasRegion = false; btnExploreFindSolution.Visibility = Visibility.Collapsed; }

            if (currentStep == 1)
            {
                // Build second step object
                BuildSecondStepObject(auxiliaryPoint);
            }
            else
            {
                // Rebuild object
                BuildRemainingStepsObject(auxiliaryPoint);
                // After the rebuild red faces are flagged hidden and all others shown. These are
                // the flags that the next BuildRemainingStepsObject copies into its pieces.
                for (int i = 0; i < faces.Count; i++)
                {
                    if (faces[i].ColourHierarchy == 1) { faces[i].IsDisplayed = false; }
                    else { faces[i].IsDisplayed = true; }
                }
            }

            // The step moves on for every drawn point, so from the second drawn point on the
            // re-split path is taken.
            currentStep++;
            labelTip.Content = "Tip: " + usedTexts[2];
        }

        private void buttonLookAtPoint_Click(object sender, RoutedEventArgs e)
        {
            // The combo box index matches currentPoints, so the selected point is converted to the
            // work scale and the camera is turned toward it.
            if (comboBoxPoints.Items.IsEmpty) { MessageBox.Show("There are currently no Points inserted."); }
            else { viewport.LookAt(ConvertRevertStandardScale(true, currentPoints[comboBoxPoints.SelectedIndex], nadirPoint, idealPoint)); }
        }

        private void expanderLeftHandMenu_Expanded(object sender, RoutedEventArgs e)
        {
            // Opening the expander gives the left menu a fixed 150-pixel column; collapsing it
            // sets the column to 0.
            colLeftHandMenu.Width = new GridLength(150, GridUnitType.Pixel);
            expanderLeftHandMenu.ToolTip = "Hide Left Hand Menu";
        }

        private void expanderLeftHandMenu_Collapsed(object sender, RoutedEventArgs e)
        {
            colLeftHandMenu.Width = new GridLength(0, GridUnitType.Pixel);
            expanderLeftHandMenu.ToolTip = "Show Left Hand Menu";
        }

        /// <summary>
        /// Uses fewer decimals for larger magnitudes: 1234.56 gives 1235, 512.345 gives 512.3 and
        /// 12.3456 gives 12.35. Only displayed text is rounded; stored points keep full precision.
        /// </summary>
        private double RoundNumber(double number)
        {
            int numberOfDecimals = 0;
            if (Math.Abs(number) < 1000)
            {
                numberOfDecimals = 1;
                if (Math.Abs(number) < 250)
                {
                    numberOfDecimals = 2;
                }
            }

            return Math.Round(number, numberOfDecimals);
        }

        /// <summary>
        /// Returns the message of the first failing axis, or an empty string when the Nadir Point
        /// lies strictly below the Ideal Point on every axis. Equal values are rejected, which also
        /// keeps every axis span in ConvertRevertStandardScale non-zero. With isMaximization false
        /// no check is made.
        /// </summary>
        private string verifyNadirPoint(Point3D point)
        {
            string message = "";

            if (isMaximization)
            {
                if (point.X >= idealPoint.X) { message = "The value of the x-coordinate of the Nadir Point must be smaller than the Ideal Point."; return message; }
                if (point.Y >= idealPoint.Y) { message = "The value of the y-coordinate of the Nadir Point must be smaller than the Ideal Point."; return message; }
                if (point.Z >= idealPoint.Z) { message = "The value of the z-coordinate of the Nadir Point must be smaller than the Ideal Point."; return message; }
            }

            return message;
        }

        /// <summary>
        /// Checks X, then Y, then Z, and returns at the first failure. The range includes both
        /// reference values, and the message shows it from low to high whatever the direction. It
        /// then rejects a point that is strictly above or strictly below an earlier explored point
        /// on all three axes. With (50, 60, 70) stored, (55, 65, 75) and (45, 55, 65) are rejected,
        /// while (55, 65, 70) passes because Z ties.
        /// </summary>
        private string verifyPoint(Point3D point)
        {
            string message = "";
            bool dominance = false;

            // For maximisation the value must lie in [nadir, ideal]; for minimisation the Ideal
            // Point holds the lower value and the test is mirrored.
            if ((isMaximization && (point.X < nadirPoint.X || point.X > idealPoint.X)) || (!isMaximization && (point.X > nadirPoint.X || point.X < idealPoint.X)))
            {
                message = "The value of the x-coordinate of the inserted Point must be between the Nadir and Ideal x-coordinate values [" + Math.Min(nadirPoint.X, idealPoint.X) + ", " + Math.Max(nadirPoint.X, idealPoint.X) + "].";
                return message;
            }
            else if ((isMaximization && (point.Y < nadirPoint.Y || point.Y > idealPoint.Y)) || (!isMaximization && (point.Y > nadirPoint.Y || point.Y < idealPoint.Y)))
            {
                message = "The value of the y-coordinate of the inserted Point must be between the Nadir and Ideal y-coordinate values [" + Math.Min(nadirPoint.Y, idealPoint.Y) + ", " + Math.Max(nadirPoint.Y, idealPoint.Y) + "].";
                return message;
            }
            else if ((isMaximization && (point.Z < nadirPoint.Z || point.Z > idealPoint.Z)) || (!isMaximization && (point.Z > nadirPoint.Z || point.Z < idealPoint.Z)))
            {
                message = "The value of the z-coordinate of the inserted Point must be between the Nadir and Ideal z-coordinate values [" + Math.Min(nadirPoint.Z, idealPoint.Z) + ", " + Math.Max(nadirPoint.Z, idealPoint.Z) + "].";
                return message;
            }
            else
            {
                // Starting at 2 skips the Ideal and Nadir Points, between which every point that
                // got this far lies.
                for (int i = 2; i < currentPoints.Count; i++)
                {
                    if (point.X > currentPoints[i].X && point.Y > currentPoints[i].Y && point.Z > currentPoints[i].Z) { dominance = true; }
                    else if (point.X < currentPoints[i].X && point.Y < currentPoints[i].Y && point.Z < currentPoints[i].Z) { dominance = true; }
                }
                if (dominance) { message = "The inserted Point is within an already explored region."; return message; }
            }

            return message;
        }

        /// <summary>
        /// With isToConvert true, maps user units onto 0-100 on each axis as (value - min) * 100 /
        /// span; with false it maps back. With Nadir X 0 and Ideal X 200, 50 becomes 25 and 25
        /// becomes 50 again. The local distance holds the axis span; a span of zero would give
        /// infinite or NaN coordinates rather than an exception.
        /// </summary>
        private Point3D ConvertRevertStandardScale(bool isToConvert, Point3D point, Point3D min, Point3D max)
        {
            // Calculate the distance between the extreme possible values for each objective function.
            double distance = 0;
            Point3D convertedPoint = new Point3D(0, 0, 0);

            // Convert the values of the Point to the work scale (0-100).
            if (isToConvert)
            {
                distance = max.X - min.X;
                convertedPoint.X = ((point.X - min.X) * 100) / distance;
                distance = max.Y - min.Y;
                convertedPoint.Y = ((point.Y - min.Y) * 100) / distance;
                distance = max.Z - min.Z;
                convertedPoint.Z = ((point.Z - min.Z) * 100) / distance;
            }
            // Solution convertion
            else
            {
                distance = max.X - min.X;
                convertedPoint.X = ((point.X * distance) / 100) + min.X;
                distance = max.Y - min.Y;
                convertedPoint.Y = ((point.Y * distance) / 100) + min.Y;
                distance = max.Z - min.Z;
                convertedPoint.Z = ((point.Z * distance) / 100) + min.Z;
            }

            return convertedPoint;
        }

        /// <summary>
        /// Starts a region drag. A zero-size blue cube is inserted at index 2 and resized while the
        /// mouse moves. A previous region is removed first so index 2 always holds at most one
        /// region cube. hasRegion is set as soon as the cube is in.
        /// </summary>
        private void viewport_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Region drawing needs region mode and both reference points, because the box to click
            // on exists only after the Nadir Point.
            if (_isRegionToBeDefined && currentPoints.Count >= 2)
            {
                try
                {
                    if (hasRegion) { viewport.Children.RemoveAt(2); hasRegion = false; btnExploreFindSolution.Visibility = Visibility.Collapsed; }

                    // FindNearestPoint gives no point when the click misses all geometry, and then
                    // the cast throws. The catch then leaves no cube, and hasRegion stays false.
                    regionPoint1 = (Point3D)viewport.FindNearestPoint(e.GetPosition(viewport));
                    // The label starts with the first corner, rounded on the work scale, followed
                    // by a line break; the release appends the second corner.
                    labelDefinedRegion.Content = String.Format("{0} ; {1} ; {2}\n", RoundNumber(regionPoint1.X), RoundNumber(regionPoint1.Y), RoundNumber(regionPoint1.Z));

                    CubeVisual3D cube = new CubeVisual3D();
                    cube.Center = regionPoint1;
                    cube.Fill = (Brush)new BrushConverter().ConvertFrom("#FF0000FF");
                    cube.Height = 0;
                    cube.Width = 0;
                    cube.Length = 0;
                    // Index 2 puts the cube right after the axes and frame, so the face model
                    // stays last, as DrawNewPoint requires.
                    viewport.Children.Insert(2, cube);
                    hasRegion = true;
                }
                catch { }
            }
        }

        /// <summary>
        /// Ends the drag. If the release misses the geometry, regionPoint2 keeps the last value set
        /// during the move. A press that drew no cube is ignored, and region mode stays on.
        /// </summary>
        private void viewport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isRegionToBeDefined && currentPoints.Count >= 2 && hasRegion)
            {
                try { regionPoint2 = (Point3D)viewport.FindNearestPoint(e.GetPosition(viewport)); }
                catch { /* Ignore */ }
                // The Define Region toggle is released after each completed drag.
                tbtnDefineRegion.IsChecked = false;
                labelDefinedRegion.Content = String.Format("{0}{1} ; {2} ; {3}", labelDefinedRegion.Content, RoundNumber(regionPoint2.X), RoundNumber(regionPoint2.Y), RoundNumber(regionPoint2.Z));
                // The button appears only once a region exists. DrawNewPoint, a new press and
                // btnNewModel_Click hide it again.
                btnExploreFindSolution.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// While dragging, the cube at index 2 spans from regionPoint1 to the current point. Length
        /// follows X, Width follows Y and Height follows Z. Without a cube from the press, nothing is
        /// resized.
        /// </summary>
        private void viewport_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isRegionToBeDefined && hasRegion && e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // Corners (10, 20, 30) and (30, 60, 40) give centre (20, 40, 35), Length 20,
                    // Width 40 and Height 10. Abs keeps the sizes positive when dragging toward
                    // lower values.
                    regionPoint2 = (Point3D)viewport.FindNearestPoint(e.GetPosition(viewport));
                    (viewport.Children[2] as CubeVisual3D).Center = regionPoint1 + ((regionPoint2 - regionPoint1) * 0.5);
                    (viewport.Children[2] as CubeVisual3D).Length = Math.Abs(regionPoint2.X - regionPoint1.X);
                    (viewport.Children[2] as CubeVisual3D).Width = Math.Abs(regionPoint2.Y - regionPoint1.Y);
                    (viewport.Children[2] as CubeVisual3D).Height = Math.Abs(regionPoint2.Z - regionPoint1.Z);
                }
                catch { /* Ignore */ }
            }
        }

        /// <summary>
        /// The three page toggles work as one group: checking one unchecks the other two and gives
        /// its page column all the width.
        /// </summary>
        private void tbtnModel_Checked(object sender, RoutedEventArgs e)
        {
            tbtnExplore.IsChecked = false;
            tbtnSolutions.IsChecked = false;
            firstPage.Width = new GridLength(1, GridUnitType.Star);
            secondPage.Width = new GridLength(0, GridUnitType.Pixel);
            thirdPage.Width = new GridLength(0, GridUnitType.Pixel);
        }

        private void tbtnExplore_Checked(object sender, RoutedEventArgs e)
        {
            tbtnModel.IsChecked = false;
            tbtnSolutions.IsChecked = false;
            firstPage.Width = new GridLength(0, GridUnitType.Pixel);
            secondPage.Width = new GridLength(1, GridUnitType.Star);
            thirdPage.Width = new GridLength(0, GridUnitType.Pixel);
        }

        private void tbtnSolutions_Checked(object sender, RoutedEventArgs e)
        {
            tbtnModel.IsChecked = false;
            tbtnExplore.IsChecked = false;
            firstPage.Width = new GridLength(0, GridUnitType.Pixel);
            secondPage.Width = new GridLength(0, GridUnitType.Pixel);
            thirdPage.Width = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Clears the model text, resets both reference points, the points list and the face list,
        /// drops a drawn region, and leaves only the lights in the viewport. The next two accepted
        /// points then rebuild the scene from step 0.
        /// </summary>
        private void btnNewModel_Click(object sender, RoutedEventArgs e)
        {
            txtModel.Text = "";
            idealPoint = new Point3D(100, 100, 100);
            nadirPoint = new Point3D(0, 0, 0);
            idealPointView = new Point3D(100, 100, 100);
            nadirPointView = new Point3D(0, 0, 0);
            currentPoints.Clear();
            currentPointsString.Clear();
            comboBoxPoints.Items.Clear();
            faces.Clear();
            // With currentStep back at 0, the next two accepted points are taken as Ideal and
            // Nadir again.
            currentStep = 0;
            hasRegion = false;
            btnExploreFindSolution.Visibility = Visibility.Collapsed;
            // Clearing removes the axes, frame, shape, markers and any region cube. hasRegion was
            // cleared above, so no handler later removes index 2 expecting a region cube.
            viewport.Children.Clear();
            // The lights that WindowMain.xaml puts into the viewport go back in.
            viewport.Children.Add(new DefaultLights());
        }

        /// <summary>
        /// Reads the chosen text file whole into the model box. The using block closes the reader
        /// even if reading fails, and any error is shown with the application's assembly name as
        /// caption. Cancelling the dialog changes nothing.
        /// </summary>
        private void btnLoadModel_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Open Model";
            dialog.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
            if (dialog.ShowDialog(this).GetValueOrDefault())
            {
                try
                {
                    var filename = dialog.FileName;
                    using (StreamReader reader = new StreamReader(filename))
                        txtModel.Text = reader.ReadToEnd();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, System.Windows.Application.ResourceAssembly.GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Writes the model text to the chosen file, replacing any earlier content; errors are
        /// reported the same way as in loading.
        /// </summary>
        private void btnSaveModel_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog();
            dialog.Title = "Save Model";
            dialog.Filter = "Text Files (*.txt)|*.txt|All Files (*.*)|*.*";
            if (dialog.ShowDialog(this).GetValueOrDefault())
            {
                try
                {
                    File.WriteAllText(dialog.FileName, txtModel.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, System.Windows.Application.ResourceAssembly.GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Solves the model of the Model page with GLPK. When a region is drawn, the three
        /// objective values are bounded to it. A solution that RunGLPK takes is drawn as a new
        /// point.
        /// </summary>
        private void btnSolveModel_Click(object sender, RoutedEventArgs e)
        {
            // RunGLPK appends its solution after the Ideal and Nadir Points, and the scene is only
            // built once both are in.
            if (currentPoints.Count < 2)
            {
                MessageBox.Show("The Ideal and Nadir Points must be inserted first.");
                return;
            }
            string model = txtModel.Text;
            if (hasRegion)
            {
                // The region corners are on the 0-100 work scale; the bounds are in user units.
                Point3D corner1 = ConvertRevertStandardScale(false, regionPoint1, nadirPoint, idealPoint);
                Point3D corner2 = ConvertRevertStandardScale(false, regionPoint2, nadirPoint, idealPoint);
                // With Nadir X 0 and Ideal X 200, work-scale corners at X 20 and 40 give lines
                // OF1_v >= 40 and OF1_v <= 80. The invariant culture writes a point as the decimal
                // separator whatever the system settings. $0 at the start of the replacement
                // stands for the matched keyword, so the keyword stays. If the text has no such
                // keyword, Replace leaves it unchanged and the model is solved without bounds.
                string bounds = String.Format(CultureInfo.InvariantCulture, "$0{6}OF1_v >= {0}{6}OF1_v <= {1}{6}OF2_v >= {2}{6}OF2_v <= {3}{6}OF3_v >= {4}{6}OF3_v <= {5}",
                    Math.Min(corner1.X, corner2.X), Math.Max(corner1.X, corner2.X), Math.Min(corner1.Y, corner2.Y), Math.Max(corner1.Y, corner2.Y), Math.Min(corner1.Z, corner2.Z), Math.Max(corner1.Z, corner2.Z), Environment.NewLine);
                // The bounds go on the line after the Subject To keyword.
                model = new Regex(@"subject\s+to", RegexOptions.IgnoreCase).Replace(model, bounds, 1);
            }

            if (RunGLPK(model))
            {
                // The solution is the last of currentPoints.
                int count = currentPoints.Count - 1;
                Point3D point = currentPoints[count];
                // RunGLPK stores only the point and the solution row, so the text entry and combo
                // item are added here, as in buttonAddPoint_Click.
                currentPointsString.Add(new Point3DString("Point", Convert.ToByte(count), point.X, point.Y, point.Z));
                comboBoxPoints.Items.Add(currentPointsString[count].Text);
                comboBoxPoints.SelectedIndex = count;
                DrawNewPoint(point);
            }
        }

        /// <summary>
        /// Solves an LP model with glpsol from the GLPK folder under the application directory. The
        /// model goes to model.lp, glpsol writes its report to output.txt, and this thread waits
        /// for it to exit. The three objective values and part of the report are then read from
        /// output.txt. Returns true only for a feasible solution that no earlier point dominates;
        /// that solution has then been appended to currentPoints and currentSolutions.
        /// </summary>
        private bool RunGLPK(string model)
        {
            string filePath = "";
            string filePathOutput = "";
            bool runOK = false;

            // Create an input file with the provided model.
            try { File.WriteAllText((AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\model.lp", model); }
            catch (Exception ex) { MessageBox.Show(ex.Message, System.Windows.Application.ResourceAssembly.GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error); }
            // A failed write only shows the error; the run below still goes ahead with whatever
            // model.lp is then on disk.
            filePath = (AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\model.lp";
            filePathOutput = (AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\output.txt";

            // Solve the provided model.
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.CreateNoWindow = true;
            // CreateNoWindow takes effect only with UseShellExecute false, so glpsol runs without
            // a console window.
            startInfo.UseShellExecute = false;
            startInfo.FileName = (AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\glpsol.exe";
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // The paths are quoted so that a base directory containing spaces stays a single
            // argument.
            startInfo.Arguments = "--lp \"" + filePath + "\" --output \"" + filePathOutput + "\"";

            // Starts the provided model compilation and running.
            using (Process exeProcess = Process.Start(startInfo)) { exeProcess.WaitForExit(); }
            // model.lp is deleted once glpsol has exited. WaitForExit blocks the UI thread until
            // then.
            File.Delete((AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\model.lp");
            // The only success test here is that output.txt exists; its text is examined below.
            var files = Directory.GetFiles((AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\", "output.txt");
            if (files.Length == 0)
            {
                MessageBox.Show("An error ocurred using GLPK. Please check the model.", System.Windows.Application.ResourceAssembly.GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                #region Output Retrieval

                // Reading output file.
                double OF1_value = 0;
                double OF2_value = 0;
                double OF3_value = 0;
                bool allowedToInsert = true;
                string solutionData = string.Empty;
                bool infeasible = false;
                // Each line is searched for the three variable names, the infeasibility marker and
                // the markers that bound the report text stored with the solution.
                string[] lines = File.ReadAllLines(files[0]);
                for (int i = 0; i < lines.Length; i++)
                {
                    // A line containing a variable name sets that value from the first token after
                    // the name, parsed with the invariant culture. A later line with the same name
                    // overwrites it, and a token that does not parse sets it to 0, because
                    // TryParse writes 0 on failure.
                    string temp = ReadVariableValue(lines[i], "OF1_v");
                    if (temp != "") { double.TryParse(temp, NumberStyles.Any, CultureInfo.InvariantCulture, out OF1_value); }
                    temp = ReadVariableValue(lines[i], "OF2_v");
                    if (temp != "") { double.TryParse(temp, NumberStyles.Any, CultureInfo.InvariantCulture, out OF2_value); }
                    temp = ReadVariableValue(lines[i], "OF3_v");
                    if (temp != "") { double.TryParse(temp, NumberStyles.Any, CultureInfo.InvariantCulture, out OF3_value); }
                    // A single occurrence of this marker anywhere in the report rejects the run.
                    if (lines[i].IndexOf("SOLUTION IS INFEASIBLE") > -1) { infeasible = true; }
                    // Lines are kept from the start, dropped from the Row name line on, and kept
                    // again from a Column name line. They are dropped again from the line just
                    // before Integer feasibility conditions, and the last line is always dropped.
                    // The last-index test comes first, so lines[i + 1] is never read past the end.
                    if (ReadVariableValue(lines[i], "Row name") != "" || i == lines.Length - 1) { allowedToInsert = false; }
                    else if (ReadVariableValue(lines[i + 1], "Integer feasibility conditions") != "") { allowedToInsert = false; }
                    else if (ReadVariableValue(lines[i], "Column name") != "") { allowedToInsert = true; }
                    if (allowedToInsert) { solutionData += lines[i] + Environment.NewLine; }
                }

                // Check if there is a solution with the obtained values.
                if (!infeasible)
                {
                    // CheckForDominance returns 0 when no earlier point beats the new solution on
                    // all three objectives.
                    if (CheckForDominance(new Point3D(OF1_value, OF2_value, OF3_value)) != 0)
                    {
                        MessageBox.Show("The newly obtained solution (OF 1: " + OF1_value + " | OF 2: " + OF2_value + " | OF 3: " + OF3_value + ") is dominated by an existing one. Please select another region.", "GLPK", MessageBoxButton.OK, MessageBoxImage.Warning);
                        runOK = false;
                    }
                    else
                    {
                        MessageBox.Show("New optimal solution obtained.\nOF 1: " + OF1_value + " | OF 2: " + OF2_value + " | OF 3: " + OF3_value, System.Windows.Application.ResourceAssembly.GetName().Name, MessageBoxButton.OK);
                        // Only an accepted solution is stored, together with its report text; the
                        // caller adds the combo entry and draws it.
                        currentPoints.Add(new Point3D(OF1_value, OF2_value, OF3_value));
                        currentSolutions.Add(new Solution(currentSolutions.Count + 1, "Solution " + (currentSolutions.Count + 1).ToString(), new Point3D(OF1_value, OF2_value, OF3_value), solutionData));
                        runOK = true;
                    }
                }
                else { MessageBox.Show("Solution is infeasible.", "GLPK", MessageBoxButton.OK, MessageBoxImage.Warning); runOK = false; }
                // output.txt is removed only in this branch, after it has been read.
                File.Delete((AppDomain.CurrentDomain.BaseDirectory) + "GLPK\\output.txt");

                #endregion

                // Every run that produced output.txt opens the region toolbar row, whether or not
                // the solution was accepted.
                exploreTopMenu.Height = new GridLength(40, GridUnitType.Pixel);
                tbtnDefineRegion.Visibility = Visibility.Visible;
            }

            return runOK;
        }

        /// <summary>
        /// Returns the first whitespace-separated token that starts five characters after the first
        /// occurrence of variableName, or an empty string when the line does not contain the name.
        /// Five is the length of the OFn_v names, so for them the token directly follows the name;
        /// for "x OF2_v 12.5 0" the result is "12.5". For the longer marker names the caller only
        /// tests whether the result is non-empty.
        /// </summary>
        private string ReadVariableValue(string lineText, string variableName)
        {
            string value = "";
            if (lineText.IndexOf(variableName) > -1) { value = lineText.Substring(lineText.IndexOf(variableName) + 5).Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[0]; }
            return value;
        }

        /// <summary>
        /// Returns the index of the last earlier point that beats the given point on all three
        /// objectives, or 0 if there is none. Indexes 0 and 1 are the Ideal and Nadir Points and
        /// are skipped, so 0 cannot be a real match.
        /// </summary>
        private int CheckForDominance(Point3D point)
        {
            int dominatingIndex = 0;

            for (int i = 2; i < currentPoints.Count; i++)
            {
                // With (50, 60, 70) stored at index 2, a new (40, 50, 60) returns 2, while (40,
                // 50, 70) returns 0 because Z ties.
                if (currentPoints[i].X > point.X)
                {
                    if (currentPoints[i].Y > point.Y)
                    {
                        if (currentPoints[i].Z > point.Z) { dominatingIndex = i; }
                    }
                }
            }

            return dominatingIndex;
        }

        #region Solutions Tab

        private void btnDgrdSolutionsGraphicalRepresentation_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the grid's picture button runs the same import as the context menu item.
            LoadGraphicalRepresentation();
        }

        /// <summary>
        /// Imports an image for the selected grid row. FilterIndex is 1-based, so 7 preselects All
        /// Image Files. The row is found as Number - 1, and comparer entries with the same number
        /// get the same bitmap so both views show it. With no row selected, the null reference
        /// lands in the catch and is shown as an error message.
        /// </summary>
        private void LoadGraphicalRepresentation()
        {
            var dialog = new OpenFileDialog();
            dialog.Title = "Import Solution Graphical Representation";
            dialog.Filter = "BMP (*.bmp;*.dib)|*.bmp;*.dib|JPEG (*.jpg;*.jpeg;*.jpe;*.jfif)|*.jpg;*.jpeg;*.jpe;*.jfif|GIF (*.gif)|*.gif|TIFF (*.tif;*.tiff)|*.tif;*.tiff|PNG (*.png)|*.png|ICO (*.ico)|*.ico|All Image Files|*.bmp;*.dib;*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.tif;*.tiff;*.png;*.ico|All Files|*.*";
            dialog.FilterIndex = 7;
            if (dialog.ShowDialog(this).GetValueOrDefault())
            {
                try
                {
                    Solution selectedSolution = dgrdSolutionsData.SelectedItem as Solution;
                    currentSolutions[selectedSolution.Number - 1].GraphicalRepresentation = ImportImage(dialog.FileName);
                    for (int i = 0; i < compareSolutions.Count; i++)
                    {
                        if (compareSolutions[i].Number == currentSolutions[selectedSolution.Number - 1].Number)
                        {
                            compareSolutions[i].GraphicalRepresentation = currentSolutions[selectedSolution.Number - 1].GraphicalRepresentation;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, System.Windows.Application.ResourceAssembly.GetName().Name, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// File.ReadAllBytes closes the file before the bitmap is built. The image is then decoded
        /// from the MemoryStream that the bitmap keeps as its source, and the file on disk is left
        /// free.
        /// </summary>
        public BitmapImage ImportImage(string filePath)
        {
            BitmapImage bitmapImage = new BitmapImage();

            byte[] rawFileImage = File.ReadAllBytes(filePath);
            MemoryStream stream = new MemoryStream(rawFileImage);

            bitmapImage.BeginInit();
            bitmapImage.StreamSource = stream;
            bitmapImage.EndInit();

            return bitmapImage;
        }

        #endregion

        /// <summary>
        /// The data and compare toggles show or hide the two grid columns independently: checked
        /// gives a column star width, unchecked gives 0, and both can be shown side by side.
        /// </summary>
        private void tbtnSolutionData_Checked(object sender, RoutedEventArgs e)
        {
            grdSolutionsDataCompare.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
        }

        private void tbtnSolutionData_Unchecked(object sender, RoutedEventArgs e)
        {
            grdSolutionsDataCompare.ColumnDefinitions[0].Width = new GridLength(0);
        }

        private void tbtnCompareSolutions_Checked(object sender, RoutedEventArgs e)
        {
            grdSolutionsDataCompare.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
        }

        private void tbtnCompareSolutions_Unchecked(object sender, RoutedEventArgs e)
        {
            grdSolutionsDataCompare.ColumnDefinitions[1].Width = new GridLength(0);
        }

        /// <summary>
        /// The menu items are enabled only when there is something for them to act on and a row is
        /// selected.
        /// </summary>
        private void dgrdSolutionsData_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            mnuiAddGraphicalRepresentation.IsEnabled = currentSolutions.Count > 0 && dgrdSolutionsData.SelectedItem != null;
            mnuiAddToSolutionComparer.IsEnabled = currentSolutions.Count > 0 && dgrdSolutionsData.SelectedItem != null;
            mnuiRemoveFromSolutionComparer.IsEnabled = compareSolutions.Count > 0 && dgrdSolutionsData.SelectedItem != null;
        }

        #region ContextMenu

        private void mnuiAddGraphicalRepresentation_Click(object sender, RoutedEventArgs e)
        {
            LoadGraphicalRepresentation();
        }

        /// <summary>
        /// Adds a copy of the selected row to the comparer, with Index set to its position there.
        /// The first entry sets SolutionComparerHeight from its image height, so the selected row
        /// needs an image when the comparer is empty. The same row can be added more than once, and
        /// each copy gets its own Index.
        /// </summary>
        private void mnuiAddToSolutionComparer_Click(object sender, RoutedEventArgs e)
        {
            Solution solution = new Solution();
            solution.Number = (dgrdSolutionsData.SelectedItem as Solution).Number;
            solution.Name = (dgrdSolutionsData.SelectedItem as Solution).Name;
            solution.OFValues = (dgrdSolutionsData.SelectedItem as Solution).OFValues;
            solution.Data = (dgrdSolutionsData.SelectedItem as Solution).Data;
            solution.GraphicalRepresentation = (dgrdSolutionsData.SelectedItem as Solution).GraphicalRepresentation;
            solution.Index = compareSolutions.Count;
            if (compareSolutions.Count == 0)
            {
                SolutionComparerHeight = solution.GraphicalRepresentation.Height;
            }
            compareSolutions.Add(solution);
        }

        /// <summary>
        /// Removes every comparer entry carrying the selected row's number. After RemoveAt, i is
        /// stepped back so the entry that moved into slot i is checked too; two adjacent copies are
        /// therefore both removed. Indexes are then renumbered from 0, and the height follows the
        /// new first entry's image, or 0 when the comparer is empty.
        /// </summary>
        private void mnuiRemoveFromSolutionComparer_Click(object sender, RoutedEventArgs e)
        {
            int selectedNumber = (dgrdSolutionsData.SelectedItem as Solution).Number;
            for (int i = 0; i < compareSolutions.Count; i++)
            {
                if (compareSolutions[i].Number == selectedNumber)
                {
                    compareSolutions.RemoveAt(i);
                    i--;
                }
            }
            for (int i = 0; i < compareSolutions.Count; i++)
            {
                compareSolutions[i].Index = i;
            }
            if (compareSolutions.Count > 0)
            {
                SolutionComparerHeight = compareSolutions[0].GraphicalRepresentation.Height;
            }
            else { SolutionComparerHeight = 0; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the event to a local first means a subscriber leaving between the null test and
        /// the call cannot cause a call through null.
        /// </summary>
        protected void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Windows.Media.Media3D;
using System.Windows.Media.Imaging;
using System.IO;

namespace InteractiveApproach
{
    /// <summary>
    /// One candidate solution. Setters raise PropertyChanged with the property name so the detail
    /// window's bindings refresh. Renaming a property means renaming its string too.
    /// </summary>
    public class Solution : INotifyPropertyChanged
    {
        #region Fields (8)

        private string _data = string.Empty;

        private BitmapImage _graphicalRepresentation = new BitmapImage();
        private int _index;

        private string _name = string.Empty;
        private int _number;

        /// <summary>
        /// Point3D is a struct, so assigning OFValues.X on the returned copy neither changes the
        /// solution nor notifies. Assign a whole new point instead.
        /// </summary>
        private Point3D _oFValues = new Point3D(0, 0, 0);
        #endregion Fields

        #region Events (1)

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion Events

        #region Constructors (2)
        public Solution()
        {
            // Every solution starts with the embedded default icon, so the window's image is never
            // left without a source.
            SetDefaultGraphicalRepresentation();
        }

        /// <summary>
        /// Name and data are stored as given. A null name makes the window's empty-name check fail,
        /// so the title becomes null.
        /// </summary>
        public Solution(int number, string name, Point3D oFValues, string data)
        {
            _number = number;
            _name = name;
            _oFValues = oFValues;
            _data = data;
            SetDefaultGraphicalRepresentation();
        }
        #endregion Constructors

        #region Properties (6)
        /// <summary>
        /// Get or sets the data associated with the solution.
        /// </summary>				
        public string Data
        {
            get { return _data; }
            set
            {
                _data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Gets or sets the graphical representation of the solution. The user can modify the default icon.
        /// </summary>				
        public BitmapImage GraphicalRepresentation
        {
            get { return _graphicalRepresentation; }
            set
            {
                _graphicalRepresentation = value;
                OnPropertyChanged("GraphicalRepresentation");
            }
        }

        /// <summary>
        /// Index is not shown in the detail window. It still notifies like the other properties.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// Gets or sets the name of the solution.
        /// </summary>				
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or sets a value that identifies the solution.
        /// </summary>		
        public int Number
        {
            get { return _number; }
            set
            {
                _number = value;
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// Gets or sets the objective function values of the solution. Prior to the objective function normalization procedure, the value associated to each objective function is initialized to 0.
        /// </summary>				
        public Point3D OFValues
        {
            get { return _oFValues; }
            set
            {
                _oFValues = value;
                OnPropertyChanged("OFValues");
            }
        }
        #endregion Properties

        #region Methods (2)

        // Private Methods (1) 

        private void SetDefaultGraphicalRepresentation()
        {
            // The stream is not disposed here because it becomes the image's StreamSource and the
            // image decodes from it.
            MemoryStream ms = new MemoryStream();
            Properties.Resources.DefaultGraphicalRepresentation.Save(ms);
            // Saving leaves the stream at its end, and the image decodes from where it stands.
            ms.Position = 0;
            // StreamSource can only be assigned between BeginInit and EndInit on a BitmapImage
            // that has not been initialised yet. That holds for the field's fresh instance, so
            // this method can run only once per instance.
            _graphicalRepresentation.BeginInit();
            _graphicalRepresentation.StreamSource = ms;
            _graphicalRepresentation.EndInit();
        }

        // Protected Methods (1) 

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion Methods
    }
}

/*
 * Shows one Solution in a window. The instance passed in becomes the DataContext, so the XAML
 * bindings read and write that same object. The title is its Name, or "Solution" plus its Number
 * when Name is empty. Two expander handlers resize the grid's second row.
 */
using System.Windows;

using System.Windows.Controls;

namespace InteractiveApproach
{
    /// <summary>
    /// Interaction logic for WindowSolution.xaml
    /// </summary>
    public partial class WindowSolution : Window
    {
        #region Fields (1)

        private Solution _sourceSolution = new Solution();
        #endregion Fields

        #region Constructors (1)

        public WindowSolution(Solution solution)
        {
            InitializeComponent();
            _sourceSolution = solution;
            // Bindings edit the caller's instance directly, so changes show in anything else that
            // raises or observes its PropertyChanged.
            this.DataContext = _sourceSolution;
            if (_sourceSolution.Name != string.Empty)
            {
                Title = _sourceSolution.Name;
            }
            else
            {
                Title = "Solution " + _sourceSolution.Number;
            }
        }
        #endregion Constructors

        #region Methods (2)

        // Private Methods (2) 

        private void expData_Collapsed(object sender, RoutedEventArgs e)
        {
            // Row index 1 shrinks to 35 when collapsed and grows to 200 when expanded, so
            // grdSolution must define at least two rows.
            grdSolution.RowDefinitions[1].Height = new GridLength(35);
        }

        private void expData_Expanded(object sender, RoutedEventArgs e)
        {
            grdSolution.RowDefinitions[1].Height = new GridLength(200);
        }
        #endregion Methods
    }
}

// Stand-in for HelixToolkit.Wpf: the XAML namespace of its controls, and the one material that
// Interactive Approach uses.
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf", "HelixToolkit.Wpf")]

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// Ready-made materials.
    /// </summary>
    public static class Materials
    {
        /// <summary>
        /// A black diffuse material.
        /// </summary>
        public static readonly Material Black = new DiffuseMaterial(Brushes.Black);
    }
}

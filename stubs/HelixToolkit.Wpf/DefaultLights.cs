// Stand-in for HelixToolkit.Wpf: a fixed set of lights for a Viewport3D.
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// An ambient light and three directional lights, so that faces turned any way are lit.
    /// </summary>
    public class DefaultLights : ModelVisual3D
    {
        public DefaultLights()
        {
            Model3DGroup lights = new Model3DGroup();
            lights.Children.Add(new AmbientLight(Color.FromRgb(80, 80, 80)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(160, 160, 160), new Vector3D(-1, 2, -3)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(100, 100, 100), new Vector3D(2, -1, 1)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(60, 60, 60), new Vector3D(-1, -1, 2)));
            Content = lights;
        }
    }
}

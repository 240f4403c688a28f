// Stand-in for HelixToolkit.Wpf: text labels in a 3D scene.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// Makes flat models that show a text.
    /// </summary>
    public static class TextCreator
    {
        /// <summary>
        /// Returns a rectangle of the given height, centred at center, that runs along
        /// textDirection with its top towards updirection, painted with the text. Its width
        /// follows the text's own proportions.
        /// </summary>
        public static GeometryModel3D CreateTextLabelModel3D(string text, Brush textColor, bool isDoubleSided, double height, Point3D center, Vector3D textDirection, Vector3D updirection)
        {
            TextBlock textBlock = new TextBlock { Text = text, Foreground = textColor };
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            textBlock.Arrange(new Rect(textBlock.DesiredSize));
            double width = height * textBlock.DesiredSize.Width / textBlock.DesiredSize.Height;

            Vector3D along = textDirection;
            along.Normalize();
            Vector3D up = updirection;
            up.Normalize();
            along *= width * 0.5;
            up *= height * 0.5;
            MeshBuilder builder = new MeshBuilder();
            builder.AddQuad(center - along - up, center + along - up, center + along + up, center - along + up);
            Material material = new DiffuseMaterial(new VisualBrush(textBlock));
            GeometryModel3D model = new GeometryModel3D(builder.ToMesh(), material);
            if (isDoubleSided) { model.BackMaterial = material; }
            return model;
        }
    }
}

using System.Windows;

namespace InteractiveApproach
{
    public partial class App : System.Windows.Application
    {
    }
}

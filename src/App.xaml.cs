using System.Windows;

namespace ClassGeneratorGUI
{
    public partial class App : Application
    {
    }
}

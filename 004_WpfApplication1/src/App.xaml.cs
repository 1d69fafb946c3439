using System.Windows;

namespace WpfApplication1
{
    /// <summary>
    /// Starts the program with MainWindow (StartupUri in App.xaml).
    /// </summary>
    public partial class App : Application
    {
    }
}

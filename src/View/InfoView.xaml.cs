using System.Windows;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Informationen über das Programm und seine Version
    /// </summary>
    public partial class InfoView : Window
    {
        public InfoView()
        {
            // No DataContext is assigned here, so the window binds only to what its own XAML
            // provides.
            InitializeComponent();
        }
    }
}

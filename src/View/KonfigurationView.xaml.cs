/*
 * Window for the configuration. Its DataContext is set after InitializeComponent, so bindings
 * resolve against the view model passed in.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Dialog der Konfiguration
    /// </summary>
    public partial class KonfigurationView : Window
    {
        public KonfigurationView(KonfigurationViewModel ViewModel)
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}

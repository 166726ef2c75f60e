/*
 * Main window, bound to the given view model. Once WPF raises Loaded, the view model's ViewGeladen
 * command runs with a null parameter.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Hauptfenster des Konverters
    /// </summary>
    public partial class KonverterView : Window
    {
        public KonverterView(KonverterViewModel ViewModel)
        {
            InitializeComponent();
            DataContext = ViewModel;
            Loaded += (sender, e) => ViewModel.ViewGeladen.Execute(null);
        }
    }
}

using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Dialog, der eine Liste von Datensätzen anzeigt
    /// </summary>
    public partial class UserdatensatzView : Window
    {
        public UserdatensatzView(UserdatensatzViewModel ViewModel)
        {
            InitializeComponent();
            // The view model becomes the binding source for the record list shown in the dialog.
            DataContext = ViewModel;
        }
    }
}

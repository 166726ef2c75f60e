/*
 * Window for the first-start dialog. It takes the view model passed in as its DataContext, and
 * that view model creates and shows the window.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Dialog beim ersten Start
    /// </summary>
    public partial class ErsterStartView : Window
    {
        public ErsterStartView(ErsterStartViewModel ViewModel)
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}

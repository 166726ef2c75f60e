/*
 * Window for the level and class names. The view model given to the constructor becomes its
 * DataContext, the source for every binding.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Dialog der Stufen- bzw. Klassenbezeichnungen
    /// </summary>
    public partial class StufenbezeichnungsView : Window
    {
        public StufenbezeichnungsView(StufenbezeichnungsViewModel ViewModel)
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}

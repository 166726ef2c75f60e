using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Dialog zur Zuweisung der Spalten einer Importdatei
    /// </summary>
    public partial class ImportDatenZuweisungsView : Window
    {
        public ImportDatenZuweisungsView(ImportDatenZuweisungsViewModel ViewModel)
        {
            InitializeComponent();
            // The view model becomes the binding source for the column assignments declared in
            // XAML.
            DataContext = ViewModel;
        }
    }
}

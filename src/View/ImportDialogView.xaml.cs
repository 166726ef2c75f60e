/*
 * Window for choosing import files. The passed view model creates it in OeffneDialog and, as
 * DataContext, supplies its file lists and commands.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.View
{
    /// <summary>
    /// Dialog zur Auswahl der Importdateien
    /// </summary>
    public partial class ImportDialogView : Window
    {
        public ImportDialogView(ImportDialogViewModel ViewModel)
        {
            InitializeComponent();
            DataContext = ViewModel;
        }
    }
}

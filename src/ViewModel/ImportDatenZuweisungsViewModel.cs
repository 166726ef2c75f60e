/*
 * Lets the user adjust the column assignment found for one import file, in a modal dialog.
 * OeffneDialog blocks until Speichern or Abbrechen closes the window, and Gespeichert then tells
 * the caller which of the two ended it. The column list is the caller's own instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.Model.Enums;
using KonverterSchILDLogineoLMS.View;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Dialog zur Zuweisung der Spalten einer Importdatei
    /// </summary>
    public class ImportDatenZuweisungsViewModel : DependencyObjectBase
    {
        private StandardCommand _Speichern;
        private StandardCommand _Abbrechen;

        private ImportDatenZuweisungsView _View = null;

        public ImportDatenZuweisungsViewModel(string DateiPfad, List<ImportDatumZuweisungsModel<ImportSpalten>> GefundeneSpalten)
        {
            // Only the file name is shown, e.g. C:\Import\schueler.csv becomes schueler.csv.
            Dateiname = Path.GetFileName(DateiPfad);
            Spalten = GefundeneSpalten;
            _Speichern = new StandardCommand(OnSpeichern, null);
            _Abbrechen = new StandardCommand(OnAbbrechen, null);
            Gespeichert = false;
        }

        #region "Commands"
        /// <summary>
        /// Set to false only in the constructor and the cancel handler. OeffneDialog does not reset
        /// it, so when the dialog is reopened it keeps the previous result until a button is
        /// pressed.
        /// </summary>
        public bool Gespeichert { get; set; }

        public ICommand Speichern
        {
            get
            {
                return _Speichern;
            }
        }

        public ICommand Abbrechen
        {
            get
            {
                return _Abbrechen;
            }
        }
        #endregion

        /// <summary>
        /// Name der Importdatei
        /// </summary>
        public string Dateiname { get; private set; }

        /// <summary>
        /// Spalten der Importdatei; die Änderungen des Dialogs werden direkt in ihnen gespeichert
        /// </summary>
        public List<ImportDatumZuweisungsModel<ImportSpalten>> Spalten { get; private set; }

        public void OeffneDialog()
        {
            _View = new ImportDatenZuweisungsView(this);
            _View.ShowDialog();
        }

        #region "Event Handler"
        /// <summary>
        /// Both handlers need OeffneDialog to have created _View first.
        /// </summary>
        private void OnSpeichern()
        {
            Gespeichert = true;
            _View.Close();
        }

        private void OnAbbrechen()
        {
            Gespeichert = false;
            _View.Close();
        }
        #endregion
    }
}

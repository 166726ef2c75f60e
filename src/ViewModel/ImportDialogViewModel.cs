/*
 * Collects three lists of import file paths, for pupil, teacher and mixed files, in a modal
 * dialog. OeffneDialog resets Gespeichert and blocks until Speichern or Abbrechen closes the
 * window. The caller then checks Gespeichert and reads the lists and VollerImport. The lists live
 * as long as this object, so files chosen in an earlier opening are still there when the dialog is
 * shown again.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using KonverterSchILDLogineoLMS.View;
using Microsoft.Win32;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Dialog zur Auswahl der Importdateien: Schüler-, Lehrer- und gemischte Dateien
    /// </summary>
    public class ImportDialogViewModel : DependencyObjectBase
    {
        private StandardCommand _Speichern;
        private StandardCommand _Abbrechen;
        private StandardCommand _DateiHinzufuegen;
        private StandardCommand _DateiEntfernen;

        private ImportDialogView _View = null;

        public ImportDialogViewModel()
        {
            SchuelerDateien = new ObservableCollection<string>();
            LehrerDateien = new ObservableCollection<string>();
            GemischteDateien = new ObservableCollection<string>();
            _Speichern = new StandardCommand(OnSpeichern, null);
            _Abbrechen = new StandardCommand(OnAbbrechen, null);
            // These two commands use the handler form that receives the command parameter, which
            // names the target list or file.
            _DateiHinzufuegen = new StandardCommand(null, OnDateiHinzufuegen);
            _DateiEntfernen = new StandardCommand(null, OnDateiEntfernen);
            Gespeichert = false;
        }

        #region "Commands"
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

        /// <summary>
        /// Fügt der als Parameter übergebenen Dateiliste Dateien hinzu
        /// </summary>
        public ICommand DateiHinzufuegen
        {
            get
            {
                return _DateiHinzufuegen;
            }
        }

        /// <summary>
        /// Entfernt die als Parameter übergebene Datei aus den Dateilisten
        /// </summary>
        public ICommand DateiEntfernen
        {
            get
            {
                return _DateiEntfernen;
            }
        }
        #endregion

        /// <summary>
        /// These are plain collections rather than dependency properties; ObservableCollection
        /// itself tells bound lists about added and removed paths.
        /// </summary>
        public ObservableCollection<string> SchuelerDateien { get; private set; }
        public ObservableCollection<string> LehrerDateien { get; private set; }
        public ObservableCollection<string> GemischteDateien { get; private set; }

        private static readonly DependencyProperty VollerImportProperty = DependencyProperty.Register(nameof(VollerImport), typeof(bool), typeof(ImportDialogViewModel),
            new PropertyMetadata(false));

        /// <summary>
        /// Enthalten die Dateien alle User der Schule? Dann werden beim Export die übrigen Einträge des UserLogs verworfen.
        /// </summary>
        public bool VollerImport
        {
            get { return (bool)GetDispatcherSafe(VollerImportProperty); }
            set { SetDispatcherSafe(VollerImportProperty, value); }
        }

        public void OeffneDialog()
        {
            // Reset here so that closing the window without either button reports no save.
            Gespeichert = false;
            _View = new ImportDialogView(this);
            _View.ShowDialog();
        }

        #region "Event Handler"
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

        /// <summary>
        /// The parameter must be one of the three ObservableCollection&lt;string&gt; instances,
        /// otherwise the cast throws. Paths are appended as chosen, with no check for duplicates.
        /// </summary>
        private void OnDateiHinzufuegen(object Dateiliste)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Importdateien (*.csv, *.txt, *.xlsx)|*.csv;*.txt;*.xlsx";
            ofd.Multiselect = true;

            // ShowDialog returns a nullable bool, and comparing with true treats both false and
            // null as nothing chosen.
            if (ofd.ShowDialog() == true)
                foreach (string Datei in ofd.FileNames)
                    ((ObservableCollection<string>)Dateiliste).Add(Datei);
        }

        /// <summary>
        /// The path is removed from all three lists, so the caller need not say which list holds
        /// it. Remove drops only the first match in each list, so a path added twice to one list
        /// stays there once.
        /// </summary>
        private void OnDateiEntfernen(object Datei)
        {
            SchuelerDateien.Remove((string)Datei);
            LehrerDateien.Remove((string)Datei);
            GemischteDateien.Remove((string)Datei);
        }
        #endregion
    }
}

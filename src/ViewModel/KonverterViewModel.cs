/*
 * Drives the converter's main window: it reads student and teacher data files into a
 * KonverterModel, builds user records, checks them and writes export files to a folder. The view
 * binds to the command properties, and each command's CanExecute reads Status. Status moves from
 * Start to Importiert, Geprüft and Exportiert, and it returns to Start only when all data is
 * discarded. Every Status assignment runs OnStatusGeaendert, which recomputes all counters and
 * output flags from the model. Import reads files one at a time through LeseDatenEin, then checks
 * for duplicate users and checks each user. Export writes the files and, on the first export after
 * checking, replaces and saves the user log.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using KonverterSchILDLogineoLMS.Model;
using System.IO;
using KonverterSchILDLogineoLMS.Model.Enums;
using KonverterSchILDLogineoLMS.Model.Utilities;
using KonverterSchILDLogineoLMS.Model.Exceptions;
using KonverterSchILDLogineoLMS.View;
using MessageBox = System.Windows.MessageBox;
using Cursors = System.Windows.Input.Cursors;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    public partial class KonverterViewModel : DependencyObjectBase
    {        
        #region Interne Variabeln

        /// <summary>
        /// File counters for an import. Every attempt in LeseDatenEin raises GeleseneDateien, and
        /// most attempts then raise either Erfolg or Fehler. A user cancel raises neither, and the
        /// import's catch block then resets all three to zero.
        /// </summary>
        int _GeleseneDateien;
        int _GeleseneDateienErfolg;
        int _GeleseneDateienFehler;

        /// <summary>
        /// Recomputed only in OnStatusGeaendert. Erfolg and Fehler split each list by whether a
        /// user failed with FehlerArt.DatenLesen, so the two always add up to the total.
        /// </summary>
        int _GeleseneSchueler;
        int _GeleseneSchuelerErfolg;
        int _GeleseneSchuelerFehler;

        int _GeleseneLehrer;
        int _GeleseneLehrerErfolg;
        int _GeleseneLehrerFehler;

        /// <summary>
        /// Summary counts for the prepared users. Like the counters above, they are refreshed only
        /// when Status is assigned.
        /// </summary>
        int _UserGesamt;
        int _UserFehlerAufbereitung;
        int _DoppelteNamenNummeriert;
        int _NichtUnterscheidbareUser;

        int _ErkannteStufen;
        int _ErkannteKlassen;

        int _SchuelerProKlasse;
        int _SchuelerProStufe;

        /// <summary>
        /// Tri-state output flags. The constructor leaves them null, and every later status change
        /// copies the matching model flag into them.
        /// </summary>
        bool? _SchuelerPDFEinzelnErstellt;
        bool? _SchuelerPDFDoppeltErstellt;
        bool? _SchuelerPDFEtikettErstellt;
        bool? _SchuelerPDFListeErstellt;

        bool? _LehrerPDFEinzelnErstellt;
        bool? _LehrerPDFDoppeltErstellt;
        bool? _LehrerPDFEtikettErstellt;
        bool? _LehrerPDFListeErstellt;
        
        bool? _SchuelerCSVErstellt;
        bool? _LehrerCSVErstellt;

        /// <summary>
        /// Progress display state. LeseDatenEin sets these around each file, and the Excel reader
        /// reports into Fortschritt through a callback while it runs on a worker task.
        /// </summary>
        String _Arbeitsschritt;
        int _Fortschritt;
        bool _FortschrittAnzeigen;

        #region Commands

        /// <summary>
        /// Backing commands, created once in the constructor. The public ICommand properties hand
        /// them to the view.
        /// </summary>
        StandardCommand _ImportDaten;
        StandardCommand _ExportLogineoLMS;
        StandardCommand _Konfigurieren;
        StandardCommand _Info;
        StandardCommand _ViewGeladen;
        StandardCommand _AlleDatenVerwerfen;
        

        StandardCommand _FehlerdatensaetzeAnzeigen;

        #endregion

        /// <summary>
        /// Current workflow step. Assign it only through the Status property, because the setter is
        /// what refreshes every counter and flag.
        /// </summary>
        KonverterStatus _Status;
        
        KonverterModel _Model;
       
        /// <summary>
        /// Dialog view models, created once in the constructor and reused each time their dialog is
        /// opened.
        /// </summary>
        ImportDialogViewModel _ImportViewModel;
        KonfigurationViewModel _KonfigViewModel;
        UserdatensatzViewModel _UserDatensatzViewModel;
        #endregion

        #region Konstruktor

        /// <summary>
        /// Wires each command to its action, and for import, export and configuration to the Status
        /// check that enables it. It keeps the model and creates the three dialog view models.
        /// Setting Status to Start runs OnStatusGeaendert, which fills the counters from the model.
        /// The ten output flags are then reset to null, so after construction they show null
        /// whatever the model reported.
        /// </summary>
        public KonverterViewModel(KonverterModel Model)
        {              
            _ImportDaten = new StandardCommand(OnImportDaten, IfImportDaten);
            _ExportLogineoLMS = new StandardCommand(OnExportLogineoLMS, IfExport);
            _Konfigurieren = new StandardCommand(OnKonfigurieren, IfKonfigurieren);
            _ViewGeladen = new StandardCommand(OnViewGeladen);
            _Info = new StandardCommand(OnInfo);
            _AlleDatenVerwerfen = new StandardCommand(OnAlleDatenVerwerfen);
            _FehlerdatensaetzeAnzeigen = new StandardCommand(null, null, OnUserDatensaetzeAnzeigen);

            _Model = Model;
            _Model.PropertyChanged += OnModelChanged;

            _KonfigViewModel = new KonfigurationViewModel();
            _ImportViewModel = new ImportDialogViewModel();
            _UserDatensatzViewModel = new UserdatensatzViewModel();

            Status = KonverterStatus.Start;
            SchuelerCSVErstellt = null;
            LehrerCSVErstellt = null;
            SchuelerPDFDoppeltErstellt = null;
            SchuelerPDFEinzelnErstellt = null;
            SchuelerPDFEtikettErstellt = null;
            SchuelerPDFListeErstellt = null;
            LehrerPDFDoppeltErstellt = null;
            LehrerPDFEinzelnErstellt = null;
            LehrerPDFEtikettErstellt = null;
            LehrerPDFListeErstellt = null;
        }
        #endregion

        #region Properties


        /// <summary>
        /// Every property below follows the same pattern. The setter stores the value and raises
        /// PropertyHasChanged with the property's own name, even when the value is unchanged. That
        /// string must match the property name, or bound controls will not update.
        /// </summary>
        public int GeleseneDateien
        {
            get
            {
                return _GeleseneDateien;
            }
            set
            {
                _GeleseneDateien = value;
                PropertyHasChanged("GeleseneDateien");
            }
        }

        public int GeleseneDateienErfolg
        {
            get
            {
                return _GeleseneDateienErfolg;
            }
            set
            {
                _GeleseneDateienErfolg = value;
                PropertyHasChanged("GeleseneDateienErfolg");
            }
        }

        public int GeleseneDateienFehler
        {
            get
            {
                return _GeleseneDateienFehler;
            }
            set
            {
                _GeleseneDateienFehler = value;
                PropertyHasChanged("GeleseneDateienFehler");
            }
        }

        public int GeleseneSchueler
        {
            get
            {
                return _GeleseneSchueler;
            }
            set
            {
                _GeleseneSchueler = value;
                PropertyHasChanged("GeleseneSchueler");
            }
        }

        public int GeleseneSchuelerErfolg
        {
            get
            {
                return _GeleseneSchuelerErfolg;
            }
            set
            {
                _GeleseneSchuelerErfolg = value;
                PropertyHasChanged("GeleseneSchuelerErfolg");
            }
        }

        public int GeleseneSchuelerFehler
        {
            get
            {
                return _GeleseneSchuelerFehler;
            }
            set
            {
                _GeleseneSchuelerFehler = value;
                PropertyHasChanged("GeleseneSchuelerFehler");
            }
        }

        public int GeleseneLehrer
        {
            get
            {
                return _GeleseneLehrer;
            }
            set
            {
                _GeleseneLehrer = value;
                PropertyHasChanged("GeleseneLehrer");
            }
        }

        public int GeleseneLehrerErfolg
        {
            get
            {
                return _GeleseneLehrerErfolg;
            }
            set
            {
                _GeleseneLehrerErfolg = value;
                PropertyHasChanged("GeleseneLehrerErfolg");
            }
        }

        public int GeleseneLehrerFehler
        {
            get
            {
                return _GeleseneLehrerFehler;
            }
            set
            {
                _GeleseneLehrerFehler = value;
                PropertyHasChanged("GeleseneLehrerFehler");
            }
        }


        public int UserGesamt
        {
            get
            {
                return _UserGesamt;
            }
            set
            {
                _UserGesamt = value;
                PropertyHasChanged("UserGesamt");
            }
        }

        public int UserFehlerAufbereitung
        {
            get
            {
                return _UserFehlerAufbereitung;
            }
            set
            {
                _UserFehlerAufbereitung = value;
                PropertyHasChanged("UserFehlerAufbereitung");
            }
        }

        public int DoppelteNamenNummeriert
        {
            get
            {
                return _DoppelteNamenNummeriert;
            }
            set
            {
                _DoppelteNamenNummeriert = value;
                PropertyHasChanged("DoppelteNamenNummeriert");
            }
        }

        public int NichtUnterscheidbareUser
        {
            get
            {
                return _NichtUnterscheidbareUser;
            }
            set
            {
                _NichtUnterscheidbareUser = value;
                PropertyHasChanged("NichtUnterscheidbareUser");
            }
        }

        public int ErkannteStufen
        {
            get
            {
                return _ErkannteStufen;
            }
            set
            {
                _ErkannteStufen = value;
                PropertyHasChanged("ErkannteStufen");
            }
        }

        public int ErkannteKlassen
        {
            get
            {
                return _ErkannteKlassen;
            }
            set
            {
                _ErkannteKlassen = value;
                PropertyHasChanged("ErkannteKlassen");
            }
        }


        public int SchuelerProKlasse
        {
            get
            {
                return _SchuelerProKlasse;
            }
            set
            {
                _SchuelerProKlasse = value;
                PropertyHasChanged("SchuelerProKlasse");
            }
        }

        public int SchuelerProStufe
        {
            get
            {
                return _SchuelerProStufe;
            }
            set
            {
                _SchuelerProStufe = value;
                PropertyHasChanged("SchuelerProStufe");
            }
        }


        public bool? SchuelerPDFEinzelnErstellt
        {
            get
            {
                return _SchuelerPDFEinzelnErstellt;
            }
            set
            {
                _SchuelerPDFEinzelnErstellt = value;
                PropertyHasChanged("SchuelerPDFEinzelnErstellt");
            }
        }

        public bool? SchuelerPDFDoppeltErstellt
        {
            get
            {
                return _SchuelerPDFDoppeltErstellt;
            }
            set
            {
                _SchuelerPDFDoppeltErstellt = value;
                PropertyHasChanged("SchuelerPDFDoppeltErstellt");
            }
        }

        public bool? SchuelerPDFEtikettErstellt
        {
            get
            {
                return _SchuelerPDFEtikettErstellt;
            }
            set
            {
                _SchuelerPDFEtikettErstellt = value;
                PropertyHasChanged("SchuelerPDFEtikettErstellt");
            }
        }

        public bool? SchuelerPDFListeErstellt
        {
            get
            {
                return _SchuelerPDFListeErstellt;
            }
            set
            {
                _SchuelerPDFListeErstellt = value;
                PropertyHasChanged("SchuelerPDFListeErstellt");
            }
        }



        public bool? LehrerPDFEinzelnErstellt
        {
            get
            {
                return _LehrerPDFEinzelnErstellt;
            }
            set
            {
                _LehrerPDFEinzelnErstellt = value;
                PropertyHasChanged("LehrerPDFEinzelnErstellt");
            }
        }

        public bool? LehrerPDFDoppeltErstellt
        {
            get
            {
                return _LehrerPDFDoppeltErstellt;
            }
            set
            {
                _LehrerPDFDoppeltErstellt = value;
                PropertyHasChanged("LehrerPDFDoppeltErstellt");
            }
        }

        public bool? LehrerPDFEtikettErstellt
        {
            get
            {
                return _LehrerPDFEtikettErstellt;
            }
            set
            {
                _LehrerPDFEtikettErstellt = value;
                PropertyHasChanged("LehrerPDFEtikettErstellt");
            }
        }

        public bool? LehrerPDFListeErstellt
        {
            get
            {
                return _LehrerPDFListeErstellt;
            }
            set
            {
                _LehrerPDFListeErstellt = value;
                PropertyHasChanged("LehrerPDFListeErstellt");
            }
        }



        public bool? SchuelerCSVErstellt
        {
            get
            {
                return _SchuelerCSVErstellt;
            }
            set
            {
                _SchuelerCSVErstellt = value;
                PropertyHasChanged("SchuelerCSVErstellt");
            }
        }

        public bool? LehrerCSVErstellt
        {
            get
            {
                return _LehrerCSVErstellt;
            }
            set
            {
                _LehrerCSVErstellt = value;
                PropertyHasChanged("LehrerCSVErstellt");
            }
        }

        public string Arbeitsschritt
        {
            get
            {
                return _Arbeitsschritt;
            }
            set
            {
                _Arbeitsschritt = value;
                PropertyHasChanged("Arbeitsschritt");
            }
        }

        public int Fortschritt
        {
            get
            {
                return _Fortschritt;
            }
            set
            {
                _Fortschritt = value;
                PropertyHasChanged("Fortschritt");
            }
        }

        public bool FortschrittAnzeigen
        {
            get
            {
                return _FortschrittAnzeigen;
            }
            set
            {
                _FortschrittAnzeigen = value;
                PropertyHasChanged("FortschrittAnzeigen");
            }
        }

        #region Commands
        /// <summary>
        /// Read-only command accessors for the view's bindings. FehlerdatensaetzeAnzeigen takes a
        /// parameter, which names the record group to show.
        /// </summary>
        public ICommand ImportDaten
        {
            get
            {
                return _ImportDaten;
            }
        }

        public ICommand ExportLogineoLMS
        {
            get
            {
                return _ExportLogineoLMS;
            }
        }

        public ICommand Konfigurieren
        {
            get
            {
                return _Konfigurieren;
            }
        }

        public ICommand Info
        {
            get
            {
                return _Info;
            }
        }

        public ICommand ViewGeladen
        {
            get
            {
                return _ViewGeladen;
            }
        }

        public ICommand AlleDatenVerwerfen
        {
            get
            {
                return _AlleDatenVerwerfen;
            }
        }
        
        public ICommand FehlerdatensaetzeAnzeigen
        {
            get
            {
                return _FehlerdatensaetzeAnzeigen;
            }
        }
        #endregion

        /// <summary>
        /// Copied from the import dialog on each import. The first export after checking reads it
        /// to decide whether the previous user log is dropped or merged.
        /// </summary>
        bool VollerImport { get; set; }

        /// <summary>
        /// The setter always runs OnStatusGeaendert, even when the same value is assigned again.
        /// Raising a status step is therefore the only way the displayed statistics are recomputed.
        /// </summary>
        KonverterStatus Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                OnStatusGeaendert();
            }
        }

        #endregion

        #region Interne Funktionen

        /// <summary>
        /// Selects which model readers LeseDatenEin runs. Gemischt runs both the student and the
        /// teacher reader, and passes true as their third argument.
        /// </summary>
        enum ArtDerDaten
        {
            Schueler,
            Lehrer,
            Gemischt
        }

        /// <summary>
        /// The workflow steps, in the order import and export move through them.
        /// OnAlleDatenVerwerfen resets the step to Start.
        /// </summary>
        enum KonverterStatus
        {
            Start,
            Importiert,
            Geprüft,
            Exportiert
        }

        /// <summary>
        /// Parameter für die Weitergabe der anzuzeigenden Datensätze
        /// </summary>
        enum CommandParameter
        {
            SchuelerErfolgGelesen,
            SchuelerFehlerGelesen,
            LehrerGelesenFehler,
            LehrerGelesenErfolg,
            FehlerDatenAufbereitung,
            DoppelteNummeriert,
            NichtUnterscheidbar,
            ErkannteStufen,
            ErkannteKlassen
        }
        /// <summary>
        /// Parses the command parameter's text into CommandParameter by name, so the view must pass
        /// one of the enum names exactly. Text that does not parse, and names without a case, do
        /// nothing. Each list case fills the shared record dialog with a filtered copy of the
        /// student and/or teacher lists and opens it modally. The two Erkannte cases only show a
        /// message box.
        /// </summary>
        void OnUserDatensaetzeAnzeigen(Object Datensaetze)
        {
            CommandParameter Parameter;
            if(Enum.TryParse(Datensaetze.ToString(),out Parameter))
            {
                switch (Parameter)
                {
                    case CommandParameter.DoppelteNummeriert:
                        // Collects every student and teacher whose UserName appears in
                        // DoppelteUserNamen, so both holders of a repeated name are listed. This
                        // matches the DoppelteNamenNummeriert count.
                        _UserDatensatzViewModel.Datensaetze = _Model.Schuelerliste.Where(s => _Model.DoppelteUserNamen.Any(u => u == s.UserName)).ToList<UserModel>();
                        _UserDatensatzViewModel.Datensaetze.AddRange(_Model.Lehrerliste.Where(l => _Model.DoppelteUserNamen.Any(u => u == l.UserName)).ToList<UserModel>());
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.FehlerDatenAufbereitung:
                        // Only students whose error code lies from 200 up to 299 are listed, the
                        // same range that UserFehlerAufbereitung counts. Teachers are not
                        // included.
                        _UserDatensatzViewModel.Datensaetze = _Model.Schuelerliste.Where(s => s.Fehler && ((int)s.FehlerUrsache >= 200 && (int)s.FehlerUrsache < 300)).ToList<UserModel>();
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.NichtUnterscheidbar:
                        _UserDatensatzViewModel.Datensaetze = _Model.Schuelerliste.Where(s => s.FehlerUrsache == UserModel.FehlerArt.NichtUnterscheidbar).ToList<UserModel>();
                        _UserDatensatzViewModel.Datensaetze.AddRange(_Model.Lehrerliste.Where(l => l.FehlerUrsache == UserModel.FehlerArt.NichtUnterscheidbar).ToList<UserModel>());
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.SchuelerFehlerGelesen:
                        // Read errors here are any error code below 200. The student counter
                        // instead tests for FehlerArt.DatenLesen alone.
                        _UserDatensatzViewModel.Datensaetze = _Model.Schuelerliste.Where(s => s.Fehler && (int)s.FehlerUrsache < 200).ToList<UserModel>();
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.SchuelerErfolgGelesen:
                        // This filter is the exact complement of the SchuelerFehlerGelesen case. A
                        // student appears here when it has no error, or when its error code is 200
                        // or above.
                        _UserDatensatzViewModel.Datensaetze = _Model.Schuelerliste.Where(s => !s.Fehler || !((int)s.FehlerUrsache < 200)).ToList<UserModel>();
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.LehrerGelesenErfolg:
                        _UserDatensatzViewModel.Datensaetze = _Model.Lehrerliste.Where(s => !s.Fehler || !((int)s.FehlerUrsache < 200)).ToList<UserModel>();
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.LehrerGelesenFehler:
                        _UserDatensatzViewModel.Datensaetze = _Model.Lehrerliste.Where(s => s.Fehler && (int)s.FehlerUrsache < 200).ToList<UserModel>();
                        _UserDatensatzViewModel.OeffneDialog();
                        break;
                    case CommandParameter.ErkannteKlassen:
                        // Builds one line per distinct "KlasseImport  (Klassenbezeichnung)" pair.
                        // The Aggregate call starts from an empty string and adds a newline only
                        // before the second and later entries. For example, the pairs A and B give
                        // "A", then "A\nB". With no matching students the message is empty.
                        MessageBox.Show(_Model.Schuelerliste.Where(s => !s.Fehler && s.Klassenbezeichnung != s.Stufenbezeichnung).Select(s => s.KlasseImport + "  (" + s.Klassenbezeichnung+")").Distinct().Aggregate("", (s1, s2) => s1 + (s1.Length>0?Environment.NewLine:"") + s2), "Erkannte Klassen");
                        break;
                    case CommandParameter.ErkannteStufen:
                        MessageBox.Show(_Model.Schuelerliste.Where(s => !s.Fehler).Select(s => s.StufenName+ "  (" + s.Stufenbezeichnung + ")").Distinct().Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? Environment.NewLine : "") + s2), "Erkannte Stufen");
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Clears the model and the file counters, then returns to Start. The Status assignment
        /// recomputes the remaining counters from the now-empty model and re-enables import and
        /// configuration.
        /// </summary>
        void OnAlleDatenVerwerfen()
        {
            _Model.LeereDaten();
            GeleseneDateien = 0;
            GeleseneDateienErfolg = 0;
            GeleseneDateienFehler = 0;
            Status = KonverterStatus.Start;
        }

        /// <summary>
        /// A Schulnummer of 0 is treated as a first start. The first-start dialog asks for the
        /// school number and school form, the shared configuration is filled with defaults from
        /// them, and the result is saved.
        /// </summary>
        void OnViewGeladen()
        {
            if(KonfigurationViewModel.KonfigurationModel.Schulnummer == 0)
            {
                ErsterStartViewModel Neustart = new ErsterStartViewModel();
                Neustart.OeffneDialog();
                KonfigurationViewModel.KonfigurationModel.InitialisiereStandardwerte(Neustart.Schulnummer, Neustart.SchulForm);
                KonfigurationViewModel.SpeicherKonfig();
            }
        }

        /// <summary>
        /// Shows the info window modally and returns when it is closed.
        /// </summary>
        void OnInfo()
        {
            InfoView Info = new InfoView();
            Info.ShowDialog();
        }

        /// <summary>
        /// Runs only if the import dialog was saved. Files are read one after another, in the order
        /// students, teachers, mixed. Each read is awaited, so file reading finishes before
        /// GeneriereUserDaten runs. A file that fails to read only counts as an error, and the
        /// import continues with the next file.
        /// </summary>
        async void OnImportDaten()
        {
            _ImportViewModel.OeffneDialog();
            if(_ImportViewModel.Gespeichert)
            {
                // Shows the wait cursor while files are read. It is restored at the end of the
                // import or in the cancel branch.
                Mouse.SetCursor(Cursors.Wait);
                VollerImport = _ImportViewModel.VollerImport;

                try
                {
                    foreach (String Datei in _ImportViewModel.SchuelerDateien)
                        await LeseDatenEin(ArtDerDaten.Schueler, Datei);
                    foreach (String Datei in _ImportViewModel.LehrerDateien)
                        await LeseDatenEin(ArtDerDaten.Lehrer, Datei);
                    foreach (String Datei in _ImportViewModel.GemischteDateien)
                        await LeseDatenEin(ArtDerDaten.Gemischt, Datei);
                    // Builds the user records from everything read. Setting Importiert then
                    // refreshes the counters once before the checks below run.
                    _Model.GeneriereUserDaten();
                    Status = KonverterStatus.Importiert;

                }
                catch (UserAbbruchException)
                {
                    // A cancel in a column-mapping dialog aborts the whole import. It hides the
                    // progress display, discards all data read so far and zeroes the file
                    // counters. Status is not changed, so the converter stays in the step where
                    // the import began.
                    FortschrittAnzeigen = false;
                    Mouse.SetCursor(Cursors.Arrow);
                    _Model.LeereDaten();
                    GeleseneDateien = 0;
                    GeleseneDateienErfolg = 0;
                    GeleseneDateienFehler = 0;
                    return;

                }
                // The duplicate check runs on the whole model first, and then each user checks its
                // own data. Setting Geprüft afterwards recomputes the counters so they include the
                // results of these checks, and it enables export.
                DatenPruefer.PruefeAufDoppelteUser(_Model);
                _Model.Schuelerliste.ForEach(s => s.PruefeDaten());
                _Model.Lehrerliste.ForEach(s => s.PruefeDaten());
                Status = KonverterStatus.Geprüft;
                Mouse.SetCursor(Cursors.Arrow);
            }
        }

        /// <summary>
        /// Import is only possible from Start. Data must be discarded before a new import.
        /// </summary>
        bool IfImportDaten()
        {
            return Status == KonverterStatus.Start;
        }


        /// <summary>
        /// Reads one file into the model and returns true on success. Errors are reported in a
        /// message box and return false. A user cancel in the mapping dialog is not caught here; it
        /// propagates to OnImportDaten.
        /// </summary>
        async Task<bool> LeseDatenEin(ArtDerDaten DatenArt, String DateiPfad)
        {
           

            // An empty or null path makes the method ask for a file. The dialog result is accepted
            // only if the file exists and ends in .csv, .xlsx or .txt, compared in upper case.
            // Otherwise the path stays empty and the read fails below.
            if (DateiPfad == null || DateiPfad.Length == 0)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Alle Dateien|*.*|csv Dateien (*.csv)|*.csv|Text Dateien (*.txt)|*.txt|Excel Dateien (*.xlsx)|*.xlsx";
                ofd.Multiselect = false;
                ofd.ShowReadOnly = true;

                ofd.ShowDialog();
                if (ofd.FileName != null && ofd.FileName.Length > 0)
                {
                    if (File.Exists(ofd.FileName))
                        if ((ofd.FileName.ToUpper().EndsWith(".CSV") || ofd.FileName.ToUpper().EndsWith(".XLSX")) || ofd.FileName.ToUpper().EndsWith(".TXT"))
                        {
                            DateiPfad = ofd.FileName;
                        }

                }
            }
            // Counted before the path is validated, so a rejected or missing file still raises
            // GeleseneDateien.
            GeleseneDateien++;
            if (DateiPfad != null && DateiPfad.Length > 0)
            {

                // A path already listed in the model's Dateiliste is refused. The comparison is an
                // exact string match, so the same file reached through a differently written path
                // is not caught.
                if (_Model.Dateiliste.Any(d => d.DateiPfad == DateiPfad))
                {
                    MessageBox.Show("Die Datei " + DateiPfad + " wurde bereits eingelesen");
                    GeleseneDateienFehler++;
                    return false;
                }
                else
                {
                    string[] Daten = null;
                    try
                    {
                        FortschrittAnzeigen = true;
                        Arbeitsschritt = "Lese Datei ein";
                        Fortschritt = 0;
                        // Text files are read as bytes and converted from the configured encoding
                        // to UTF-8. They are then split on Environment.NewLine and on "\n",
                        // dropping empty entries. For example, "a;b\r\n\r\nc;d" gives two lines,
                        // "a;b" and "c;d".
                        if (DateiPfad.ToUpper().EndsWith(".CSV") || DateiPfad.ToUpper().EndsWith(".TXT"))

                        {
                            Arbeitsschritt = "Lese Datei ein";
                            byte[] daten = System.IO.File.ReadAllBytes(DateiPfad);
                            daten = Encoding.Convert(KonfigurationViewModel.KonfigurationModel.Encoding, Encoding.UTF8, daten);
                            Daten = Encoding.UTF8.GetString(daten).Split(new String[] { Environment.NewLine,"\n" }, StringSplitOptions.RemoveEmptyEntries);

                        }
                        if (DateiPfad.ToUpper().EndsWith(".XLSX"))
                        {
                            Arbeitsschritt = "Lese Excel Datei ein";
                            // The Excel read runs on a separate task. Its callback writes each
                            // progress value into Fortschritt, and awaiting the task resumes this
                            // method afterwards.
                            Task<String[]> LeseEin = new Task<string[]>(() =>
                            {
                                return LeseExcelDatenEin(DateiPfad, (int f) => Fortschritt = f);
                            });
                            LeseEin.Start();
                            Daten = await LeseEin;

                        }

                    }
                    catch (Exception e)
                    {
                        // Any read or conversion error ends this file with an error count and
                        // hides the progress display. The import loop then goes on with the next
                        // file.
                        MessageBox.Show("Datei " + DateiPfad + " konnte nicht gelesen werde: " + e.Message);
                        FortschrittAnzeigen = false;
                        GeleseneDateienFehler++;
                        return false;
                    }
                    // Every double quote is removed from each line before parsing. For example,
                    // "\"x\";\"y\"" becomes "x;y". The first line is then taken as the header used
                    // for the column mapping.
                    if (Daten.Length > 0)
                    {
                        for (int i = 0; i < Daten.Length; i++)
                            Daten[i] = Daten[i].Replace("\"", "");

                        // If the model mapped any column automatically, the user must confirm the
                        // mapping in a dialog. Closing it without saving throws
                        // UserAbbruchException.
                        List<ImportDatumZuweisungsModel<ImportSpalten>> GefundeneSpalten = _Model.SucheSpaltenMapping(DateiPfad, Daten[0]);
                        if (GefundeneSpalten.Any(s => s.SpalteAutomatischGemappt))
                        {
                            ImportDatenZuweisungsViewModel ViewModel = new ImportDatenZuweisungsViewModel(DateiPfad, GefundeneSpalten);
                            ViewModel.OeffneDialog();

                            if (!ViewModel.Gespeichert)
                                throw new UserAbbruchException();
                        }

                        Arbeitsschritt = "Lese Schülerdaten ein";
                        // Both readers run on separate tasks and are awaited one after the other,
                        // so a mixed file is read for students first and then for teachers.
                        if (DatenArt == ArtDerDaten.Schueler || DatenArt == ArtDerDaten.Gemischt)
                        {
                            Task LeseEin = new Task(() =>
                            {
                                _Model.LeseSchuelerDatenEin(Daten, GefundeneSpalten,DatenArt == ArtDerDaten.Gemischt);

                            });
                            LeseEin.Start();
                            await LeseEin;
                        }
                        Arbeitsschritt = "Lese Lehrerdaten ein";
                        if (DatenArt == ArtDerDaten.Lehrer || DatenArt == ArtDerDaten.Gemischt)
                        {
                            Task LeseEin = new Task(() =>
                            {
                                _Model.LeseLehrerDatenEin(Daten, GefundeneSpalten, DatenArt==ArtDerDaten.Gemischt);
                            });
                            LeseEin.Start();
                            await LeseEin;
                        }

                    }
                    else
                    {
                        // A file with no non-empty lines is reported and counted as an error.
                        MessageBox.Show("Die Datei " + DateiPfad + " ist leer");
                        FortschrittAnzeigen = false;
                        GeleseneDateienFehler++;
                        return false;
                    }
                    // Clears the step text and hides the progress display once both readers have
                    // finished.
                    Arbeitsschritt = "";
                    FortschrittAnzeigen = false;

                }
            }
            else
            {
                // Reached when no usable path was given or chosen.
                MessageBox.Show("Es können nur txt, csv oder xlsx Dateien geöffnet werden!");
                GeleseneDateienFehler++;
                return false;
            }
            GeleseneDateienErfolg++;
            return true;

        }

        /// <summary>
        /// Asks for a target folder and has the model write the export files there. A failed write
        /// is reported and leaves Status unchanged. Cancelling the folder dialog does nothing
        /// except restore the cursor.
        /// </summary>
        void OnExportLogineoLMS()
        {
                Mouse.SetCursor(Cursors.Wait);

                FolderBrowserDialog fob = new FolderBrowserDialog();
                fob.ShowNewFolderButton = true;
                fob.ShowDialog();
                if (fob.SelectedPath != null && fob.SelectedPath.Length > 0)
                {
                    try
                    {
                        _Model.GeneriereExportDateien(fob.SelectedPath);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Export Dateien konnten nicht geschrieben werde: " + e.Message);
                        Mouse.SetCursor(Cursors.Arrow);
                        return;
                    }

                    // Nach dem ersten Export des Imports UserLog aktualisieren
                    if (Status == KonverterStatus.Geprüft)
                    {
                        // For a full import, the previous log is dropped. Otherwise every entry of
                        // the previous log not marked Obsolete is copied into the log built during
                        // import. That log then becomes the current one, a fresh empty log is
                        // started for the next import, and the result is saved. For example, with
                        // three previous entries of which one is obsolete, two are carried over.
                        // Because Status is set to Exportiert below, later exports skip this step.
                        if (VollerImport)
                            _Model.UserLog.UserLog.Clear();
                        else
                            _Model.UserLog.UserLog.Where(u => !u.Obsolete).ToList().ForEach(u => _Model.UserLogNachImport.UserLog.Add(u));

                        _Model.UserLog = _Model.UserLogNachImport;
                        _Model.UserLogNachImport = new UserLogModel();
                        _Model.SpeichereUserLog();
                    }
                    Status = KonverterStatus.Exportiert;
                }
                Mouse.SetCursor(Cursors.Arrow);
            

        }
        /// <summary>
        /// Configuration is only allowed before any data is imported.
        /// </summary>
        bool IfKonfigurieren()
        {
            return Status == KonverterStatus.Start;
        }

        /// <summary>
        /// Export is enabled after checking and stays enabled after an export, so the files can be
        /// written again.
        /// </summary>
        bool IfExport()
        {
            return Status == KonverterStatus.Geprüft || Status == KonverterStatus.Exportiert;
        }
        void OnKonfigurieren()
        {
            _KonfigViewModel.OeffneKonfigDialog();
        }

        void OnModelChanged(Object sender, PropertyChangedEventArgs e)
        {
                

        }

        /// <summary>
        /// Copies the model's output flags and recomputes every statistic from the current student
        /// and teacher lists. It is called by the Status setter.
        /// </summary>
        void OnStatusGeaendert()
        {
            SchuelerCSVErstellt = _Model.SchuelerCSVFertig;
            LehrerCSVErstellt = _Model.LehrerCSVFertig;
            SchuelerPDFEinzelnErstellt = _Model.SchuelerPDFEinzelnFertig;
            SchuelerPDFDoppeltErstellt = _Model.SchuelerPDFDoppeltFertig;
            SchuelerPDFEtikettErstellt = _Model.SchuelerPDFEtikettenFertig;
            SchuelerPDFListeErstellt = _Model.SchuelerPDFListeFertig;
            LehrerPDFEinzelnErstellt = _Model.LehrerPDFEinzelnFertig;
            LehrerPDFDoppeltErstellt = _Model.LehrerPDFDoppeltFertig;
            LehrerPDFEtikettErstellt = _Model.LehrerPDFEtikettenFertig;
            LehrerPDFListeErstellt = _Model.LehrerPDFListeFertig;

            GeleseneSchueler = _Model.Schuelerliste.Count;
            // Erfolg counts users without a DatenLesen error, and Fehler counts those with one, so
            // the two add up to the list count.
            GeleseneSchuelerErfolg = _Model.Schuelerliste.Where(s => !s.Fehler || !(s.FehlerUrsache == UserModel.FehlerArt.DatenLesen)).Count();
            GeleseneSchuelerFehler = _Model.Schuelerliste.Where(s => s.Fehler && s.FehlerUrsache == UserModel.FehlerArt.DatenLesen).Count();

            GeleseneLehrer = _Model.Lehrerliste.Count;
            GeleseneLehrerErfolg = _Model.Lehrerliste.Where(s => !s.Fehler || !(s.FehlerUrsache == UserModel.FehlerArt.DatenLesen)).Count();
            GeleseneLehrerFehler = _Model.Lehrerliste.Where(s => s.Fehler && s.FehlerUrsache == UserModel.FehlerArt.DatenLesen).Count();


            UserGesamt = _Model.Schuelerliste.Count() + _Model.Lehrerliste.Count();
            // Counts only students with an error code from 200 up to 299, the same filter the
            // matching record dialog uses.
            UserFehlerAufbereitung = _Model.Schuelerliste.Where(s => s.Fehler && ((int)s.FehlerUrsache >= 200 && (int)s.FehlerUrsache < 300)).Count();
            // Counts every user whose name appears in DoppelteUserNamen. Two users sharing one
            // name therefore count as 2.
            DoppelteNamenNummeriert = _Model.Schuelerliste.Where(s => _Model.DoppelteUserNamen.Any(n => n == s.UserName)).Count() + _Model.Lehrerliste.Where(l => _Model.DoppelteUserNamen.Any(n => n == l.UserName)).Count();
            NichtUnterscheidbareUser = _Model.Schuelerliste.Where(s => s.FehlerUrsache == UserModel.FehlerArt.NichtUnterscheidbar).Count() + _Model.Lehrerliste.Where(l => l.FehlerUrsache == UserModel.FehlerArt.NichtUnterscheidbar).Count();
            // Counts the distinct level labels of error-free students.
            ErkannteStufen = _Model.Schuelerliste.Where(s => !s.Fehler).Select(s => s.Stufenbezeichnung).Distinct().Count();
            // Students whose class label equals their level label are left out. Only the distinct
            // remaining class labels are counted.
            ErkannteKlassen = _Model.Schuelerliste.Where(s => !s.Fehler && s.Klassenbezeichnung != s.Stufenbezeichnung).Select(s => s.Klassenbezeichnung).Distinct().Count();
        }
        #endregion
    }
}

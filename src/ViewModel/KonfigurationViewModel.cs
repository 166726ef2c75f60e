/*
 * Holds the converter's settings as one shared static model and exposes each setting to the
 * configuration dialog as a dependency property. The constructor reads the XML file (or starts
 * fresh defaults), copies every model value into the dependency properties and writes the file
 * straight back. Each property's static change callback writes the new value into the shared model
 * at once, so edits live in the model before anything is saved. Saving writes that model to disk
 * and closes the view. Cancelling rereads the file, replacing the model, and copies it back into
 * the properties. A model must therefore be loaded before any property is set.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Input;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.View;
using KonverterSchILDLogineoLMS.Model.Enums;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Konfiguration des Konverters. Hier werden alle Schaltflächen bzw. "Commands" und die Konfiguration 
    /// von Datei gelesen, geschrieben und umgewandelt angelegt.
    /// </summary>
    public class KonfigurationViewModel : DependencyObjectBase
    {
        /// <summary>
        /// Konfigurationsmodel, welches die Eigenschaften der Konfiguration enthält
        /// </summary>
        public static KonfigurationModel KonfigurationModel { get; private set; }

        /// <summary>
        /// Schulnummer der Schule an der der Konverter verwendet wird.
        /// </summary>
        public int Schulnummer
        {
            // Each settings property wraps a registered dependency property through the base class
            // helpers; assigning it fires the registered change callback, which copies the value
            // into the shared static model immediately.
            get { return (int)GetDispatcherSafe(SchulnummerProperty); }
            // WPF invokes the change callback only when the effective value really changes, so
            // assigning the value the property already holds does not touch the model.
            set { SetDispatcherSafe(SchulnummerProperty, value); }
        }

        /// <summary>
        /// Welche Jahrgangsstufe ist ein Neueinstieger?
        /// </summary>
        public int Einstiegsstufe
        {
            // Starts at the registered default of 1 and takes the model's value once
            // AktualisiereViewModel runs.
            get { return (int)GetDispatcherSafe(EinstiegsstufeProperty); }
            set { SetDispatcherSafe(EinstiegsstufeProperty, value); }
        }
 
        /// <summary>
        /// Mit welcher Methode sollen Schülerpasswörter generiert werden?
        /// </summary>
        public PasswortRichtlinie PasswortRichtlinieSchueler
        {
            // Setting this also recalculates PasswortEingabeSichtbarSchueler in the change
            // callback, so the manual password field follows the chosen policy.
            get { return (PasswortRichtlinie)GetDispatcherSafe(PasswortRichtlinieSchuelerProperty); }
            set { SetDispatcherSafe(PasswortRichtlinieSchuelerProperty, value); }
        }

        /// <summary>
        /// Mit welcher Methode sollen Lehrerpasswörter generiert werden?
        /// </summary>
        public PasswortRichtlinie PasswortRichtlinieLehrer
        {
            // Like the student policy, setting this recalculates PasswortEingabeSichtbarLehrer,
            // which is true only for PasswortRichtlinie.Manuell.
            get { return (PasswortRichtlinie)GetDispatcherSafe(PasswortRichtlinieLehrerProperty); }
            set { SetDispatcherSafe(PasswortRichtlinieLehrerProperty, value); }
        }

        /// <summary>
        /// Nach welcher Methode sollen die E-Mail-Adressen generiert werden?
        /// </summary>
        public EMailGenerierung EMailGenerierung
        {
            // Setting this recalculates EMailEingabeSichtbar, which is true for ManuelleDomain and
            // ManuelleSubdomain and false for the two school-number based choices.
            get { return (EMailGenerierung)GetDispatcherSafe(EMailGenerierungProperty); }
            set { SetDispatcherSafe(EMailGenerierungProperty, value); }
        }

        /// <summary>
        /// Standardpasswort des Schülers. Hierauf wird im Worst-Case immer zurückgefallen.
        /// </summary>
        public string StandardpasswortSchueler
        {
            // Unlike the group names, the default passwords have no coercion, so leading or
            // trailing spaces are stored in the model as typed.
            get { return (string)GetDispatcherSafe(StandardpasswortSchuelerProperty); }
            set { SetDispatcherSafe(StandardpasswortSchuelerProperty, value); }
        }

        /// <summary>
        /// Standardpasswort des Lehrers. Worst-Case wie bei Schüler.
        /// </summary>
        public string StandardpasswortLehrer
        {
            get { return (string)GetDispatcherSafe(StandardpasswortLehrerProperty); }
            set { SetDispatcherSafe(StandardpasswortLehrerProperty, value); }
        }

        /// <summary>
        /// Standardgruppe für Lehrer, in welche diese geschrieben werden sollen.
        /// </summary>
        public string LehrerGruppe
        {
            // The getter returns the coerced value, so it never has spaces at either end and is
            // never null.
            get { return (string)GetDispatcherSafe(LehrerGruppeProperty); }
            set { SetDispatcherSafe(LehrerGruppeProperty, value); }
        }

        /// <summary>
        /// Standardgruppe für Schüler.
        /// </summary>
        public string SchuelerGruppe
        {
            // Coerced the same way as LehrerGruppe: a null assignment reads back as an empty
            // string.
            get { return (string)GetDispatcherSafe(SchuelerGruppeProperty); }
            set { SetDispatcherSafe(SchuelerGruppeProperty, value); }
        }

        /// <summary>
        /// Trennzeichen, welches im Eingabedokument verwendet wird.
        /// </summary>
        public string TrennzeichenImportCSV
        {
            // Stored in the model under the name TrennzeichenCSV; the dialog offers the values
            // from VerfuegbareTrennzeichenCSV.
            get { return (string)GetDispatcherSafe(TrennzeichenImportCSVProperty); }
            set { SetDispatcherSafe(TrennzeichenImportCSVProperty, value); }
        }

        /// <summary>
        /// Kodierung des Eingabedokuments.
        /// </summary>
        public Kodierung Kodierung
        {
            // Offered choices come from VerfuegbareKodierungen; the callback writes the enum value
            // unchanged into the model.
            get { return (Kodierung)GetDispatcherSafe(KodierungProperty); }
            set { SetDispatcherSafe(KodierungProperty, value); }
        }

        /// <summary>
        /// Welches Trennzeichen soll bei Schülernamen verwendet werden, wenn doppelnamen enthalten sind.
        /// </summary>
        public string TrennzeichenSchuelerNamen
        {
            // Offered choices come from VerfuegbareTrennzeichenNamen, one of which is the empty
            // string.
            get { return (string)GetDispatcherSafe(TrennzeichenSchuelerNamenProperty); }
            set { SetDispatcherSafe(TrennzeichenSchuelerNamenProperty, value); }
        }

        /// <summary>
        /// Welches Trennzeichen soll bei Lehrernamen verwendet werden, wenn doppelnamen enthalten sind.
        /// </summary>
        public string TrennzeichenLehrerNamen
        {
            get { return (string)GetDispatcherSafe(TrennzeichenLehrerNamenProperty); }
            set { SetDispatcherSafe(TrennzeichenLehrerNamenProperty, value); }
        }

        /// <summary>
        /// Wie sollen Schülervornamen zusammengefügt werden?
        /// </summary>
        public Namenskonventionen SchuelerVornamensKonvention
        {
            // The four name convention properties share one change callback that picks the model
            // field by the registered property name.
            get { return (Namenskonventionen)GetDispatcherSafe(SchuelerVornamensKonventionProperty); }
            set { SetDispatcherSafe(SchuelerVornamensKonventionProperty, value); }
        }

        /// <summary>
        /// Wie sollen Schülernachnamen zusammengefügt werden?
        /// </summary>
        public Namenskonventionen SchuelerNachnamensKonvention
        {
            get { return (Namenskonventionen)GetDispatcherSafe(SchuelerNachnamensKonventionProperty); }
            set { SetDispatcherSafe(SchuelerNachnamensKonventionProperty, value); }
        }

        /// <summary>
        /// Wie sollen Lehrervornamen zusammengefügt werden?
        /// </summary>
        public Namenskonventionen LehrerVornamensKonvention
        {
            get { return (Namenskonventionen)GetDispatcherSafe(LehrerVornamensKonventionProperty); }
            set { SetDispatcherSafe(LehrerVornamensKonventionProperty, value); }
        }

        /// <summary>
        /// Sollen die Stufengrouppen angelegt werden?
        /// </summary>
        public bool StufengruppenAnlegen
        {
            // The boolean switches each have their own callback that copies the new value into the
            // model field of the same name.
            get { return (bool)GetDispatcherSafe(StufengruppenAnlegenProperty); }
            set { SetDispatcherSafe(StufengruppenAnlegenProperty, value); }
        }

        /// <summary>
        /// Sollen Klassengruppen mit dem Cohort Zeiger erstellt werden?
        /// </summary>
        public bool CohortKlassenAnlegen
        {
            get { return (bool)GetDispatcherSafe(CohortKlassenAnlegenProperty); }
            set { SetDispatcherSafe(CohortKlassenAnlegenProperty, value); }
        }
 
        /// <summary>
        /// Sollen Kohorten der Schülergruppe angelegt werden?
        /// </summary>
        public bool CohortSchuelerGruppeAnlegen
        {
            get { return (bool)GetDispatcherSafe(CohortSchuelerGruppeAnlegenProperty); }
            set { SetDispatcherSafe(CohortSchuelerGruppeAnlegenProperty, value); }
        }

        /// <summary>
        /// Sollen Kohorten der Lehrergruppen angelegt werden?
        /// </summary>
        public bool CohortLehrerGruppeAnlegen
        {
            get { return (bool)GetDispatcherSafe(CohortLehrerGruppeAnlegenProperty); }
            set { SetDispatcherSafe(CohortLehrerGruppeAnlegenProperty, value); }
        }

        /// <summary>
        /// Soll die ID, welche im Eingabedokument vorgegeben ist, verwendet werden?
        /// </summary>
        public bool ImportierteIDVerwenden
        {
            get { return (bool)GetDispatcherSafe(ImportierteIDVerwendenProperty); }
            set { SetDispatcherSafe(ImportierteIDVerwendenProperty, value); }
        }

        /// <summary>
        /// Soll die PDF-Vorlage verwendet werden?
        /// </summary>
        public bool PDFVorlageVerwenden
        {
            get { return (bool)GetDispatcherSafe(PDFVorlageVerwendenProperty); }
            set { SetDispatcherSafe(PDFVorlageVerwendenProperty, value); }
        }

        /// <summary>
        /// Sollen bei der Erstellung der PDFs zwei Schüler auf eine Seite gesetzt werden?
        /// </summary>
        public bool PDFZweiSchuelerProSeite
        {
            get { return (bool)GetDispatcherSafe(PDFZweiSchuelerProSeiteProperty); }
            set { SetDispatcherSafe(PDFZweiSchuelerProSeiteProperty, value); }
        }

        /// <summary>
        /// Wie viele Schüler passen nebeneinander?
        /// </summary>
        public int PDFEtikettenAnzahlHorizontal
        {
            // The two label counts and the four margins share OnPDFEtikettenChanged, which
            // dispatches on the registered property name.
            get { return (int)GetDispatcherSafe(PDFEtikettenAnzahlHorizontalProperty); }
            set { SetDispatcherSafe(PDFEtikettenAnzahlHorizontalProperty, value); }
        }

        /// <summary>
        /// Wie viele Schüler passen untereinander?
        /// </summary>
        public int PDFEtikettenAnzahlVertikal
        {
            get { return (int)GetDispatcherSafe(PDFEtikettenAnzahlVertikalProperty); }
            set { SetDispatcherSafe(PDFEtikettenAnzahlVertikalProperty, value); }
        }

        /// <summary>
        /// Welcher Rand vom oberen Seitenrand ist einzuhalten?
        /// </summary>
        public double PDFEtikettenRandOben
        {
            // Margins are registered as double, so the shared callback casts them to double while
            // the two counts are cast to int.
            get { return (double)GetDispatcherSafe(PDFEtikettenRandObenProperty); }
            set { SetDispatcherSafe(PDFEtikettenRandObenProperty, value); }
        }

        /// <summary>
        /// Welcher Rand vom unteren Seitenrand ist einzuhalten?
        /// </summary>
        public double PDFEtikettenRandUnten
        {
            get { return (double)GetDispatcherSafe(PDFEtikettenRandUntenProperty); }
            set { SetDispatcherSafe(PDFEtikettenRandUntenProperty, value); }
        }

        /// <summary>
        /// Welcher Rand vom rechten Seitenrand ist einzuhalten?
        /// </summary>
        public double PDFEtikettenRandRechts
        {
            get { return (double)GetDispatcherSafe(PDFEtikettenRandRechtsProperty); }
            set { SetDispatcherSafe(PDFEtikettenRandRechtsProperty, value); }
        }

        /// <summary>
        /// Welcher Rand vom linken Seitenrand ist einzuhalten?
        /// </summary>
        public double PDFEtikettenRandLinks
        {
            get { return (double)GetDispatcherSafe(PDFEtikettenRandLinksProperty); }
            set { SetDispatcherSafe(PDFEtikettenRandLinksProperty, value); }
        }

        /// <summary>
        /// Soll der Profil-Eintrag Klasse für Logineo verwendet werden?
        /// </summary>
        public bool ProfileFieldKlasseNutzen
        {
            get { return (bool)GetDispatcherSafe(ProfileFieldKlasseNutzenProperty); }
            set { SetDispatcherSafe(ProfileFieldKlasseNutzenProperty, value); }
        }

        /// <summary>
        /// Soll der Profil-Eintrag für Lehrer für Logineo verwendet werden?
        /// </summary>
        public bool ProfileFieldLehrerinNutzen
        {
            get { return (bool)GetDispatcherSafe(ProfileFieldLehrerinNutzenProperty); }
            set { SetDispatcherSafe(ProfileFieldLehrerinNutzenProperty, value); }
        }

        /// <summary>
        /// Welche individuelle Domain soll vor die Lehrer- und Schüler-Accounts gesetzt werden?
        /// </summary>
        public string IndividuelleDomain
        {
            // Stored in the model as ManuelleDomain, not under this property's name.
            get { return (string)GetDispatcherSafe(IndividuelleDomainProperty); }
            set { SetDispatcherSafe(IndividuelleDomainProperty, value); }
        }

        /// <summary>
        /// Wie sollen Lehrernachnamen zusammengefügt werden?
        /// </summary>
        public Namenskonventionen LehrerNachnamensKonvention
        {
            // Registered later than the other name conventions but handled by the same shared
            // callback.
            get { return (Namenskonventionen)GetDispatcherSafe(LehrerNachnamensKonventionProperty); }
            set { SetDispatcherSafe(LehrerNachnamensKonventionProperty, value); }
        }

        /// <summary>
        /// Soll die Eingabemaske des Schülerpassworts angezeigt sein?
        /// </summary>
        public bool PasswortEingabeSichtbarSchueler
        {
            // The three visibility flags have no change callback and are never written to the
            // model; they are only derived from the password and e-mail choices.
            get { return (bool)GetDispatcherSafe(PasswortEingabeSichtbarSchuelerProperty); }
            set { SetDispatcherSafe(PasswortEingabeSichtbarSchuelerProperty, value); }
        }

        /// <summary>
        /// Soll die Eingabemaske des Lehrerpassworts angezeigt sein?
        /// </summary>
        public bool PasswortEingabeSichtbarLehrer
        {
            get { return (bool)GetDispatcherSafe(PasswortEingabeSichtbarLehrerProperty); }
            set { SetDispatcherSafe(PasswortEingabeSichtbarLehrerProperty, value); }
        }

        /// <summary>
        /// Soll die Eingabemaske der E-Mail angezeigt sein?
        /// </summary>
        public bool EMailEingabeSichtbar
        {
            get { return (bool)GetDispatcherSafe(EMailEingabeSichtbarProperty); }
            set { SetDispatcherSafe(EMailEingabeSichtbarProperty, value); }
        }

        /// <summary>
        /// Sollen die Nutzernamen immer klein geschrieben sein?
        /// </summary>
        public bool UserNameKleinbuchstaben
        {
            // Copied into the model field of the same name by its own callback.
            get { return (bool)GetDispatcherSafe(UserNameKleinbuchstabenProperty); }
            set { SetDispatcherSafe(UserNameKleinbuchstabenProperty, value); }
        }

        /// <summary>
        /// Sollen importierte Usernamen verwendet werden?
        /// </summary>
        public bool ImportiertenNutzernamenVerwenden
        {
            get { return (bool)GetDispatcherSafe(ImportiertenNutzernamenVerwendenProperty); }
            set { SetDispatcherSafe(ImportiertenNutzernamenVerwendenProperty, value); }
        }

        /// <summary>
        /// Sollen importierte E-Mail-Adressen verwendet werden?
        /// </summary>
        public bool ImportierteEMailVerwenden
        {
            get { return (bool)GetDispatcherSafe(ImportierteEMailVerwendenProperty); }
            set { SetDispatcherSafe(ImportierteEMailVerwendenProperty, value); }
        }

        /// <summary>
        /// Button zum Speichern angeklickt.
        /// </summary>
        public ICommand Speichern
        {
            // The command objects are created once in the constructor, so every access returns the
            // same instance.
            get { return _Speichern; }
        }

        /// <summary>
        /// Button zum Abbrechen angeklickt.
        /// </summary>
        public ICommand Abbrechen
        {
            get { return _Abbrechen; }
        }

        /// <summary>
        /// Button zum Stufenbezeichner ändern angeklickt.
        /// </summary>
        public ICommand StufenbezeichnungenAendern
        {
            get { return _StufenbezeichnungenAendern; }
        }

        /// <summary>
        /// Button zum Klassenbezeichner ändern angeklickt.
        /// </summary>
        public ICommand KlassenbezeichnungenAendern
        {
            get { return _KlassenbezeichnungenAendern; }
        }

        /// <summary>
        /// Liste der verfügbaren Passworttypen
        /// </summary>
        public List<SelectionViewModel<PasswortRichtlinie>> VerfuegbarePasswortRichtlinien
        {
            // A new list is built on every access; each entry pairs a display text with the value
            // the dialog writes back.
            get
            {
                // Four password policies; only Manuell makes the password entry field visible.
                return new List<SelectionViewModel<PasswortRichtlinie>>()
                {
                    new SelectionViewModel<PasswortRichtlinie>("Manuell", PasswortRichtlinie.Manuell),
                    new SelectionViewModel<PasswortRichtlinie>("Zufällig normal", PasswortRichtlinie.ZufallNormal),
                    new SelectionViewModel<PasswortRichtlinie>("Zufällig komplex", PasswortRichtlinie.ZufallKomplex),
                    new SelectionViewModel<PasswortRichtlinie>("Lexikalisch mit zwei Zufallsziffern", PasswortRichtlinie.LexikalischZweiZiffern),
                };
            }
        }

        /// <summary>
        /// Liste der verfügbaren Methoden zur E-Mail-Generierung
        /// </summary>
        public List<SelectionViewModel<EMailGenerierung>> EMailGenerierungsMethoden
        {
            get
            {
                // Four e-mail generation methods; the first and the last are the two that show the
                // domain entry field.
                return new List<SelectionViewModel<EMailGenerierung>>()
                {
                    new SelectionViewModel<EMailGenerierung>("Manuell: @<IhreDomain.de>", EMailGenerierung.ManuelleDomain),
                    new SelectionViewModel<EMailGenerierung>("@schulnummer.logineonrw-lms.de", EMailGenerierung.SchulNrLogineo),
                    new SelectionViewModel<EMailGenerierung>("@schulnummer.nrw.schule", EMailGenerierung.SchulNrNRW),
                    new SelectionViewModel<EMailGenerierung>("@<IhreSubdomain>.nrw.schule", EMailGenerierung.ManuelleSubdomain),
                };
            }
        }

        /// <summary>
        /// Liste der verfügbaren Trennzeichen für CSV-Dateien
        /// </summary>
        public List<SelectionViewModel<string>> VerfuegbareTrennzeichenCSV
        {
            get
            {
                // Three CSV separators; the tab entry uses the escape sequence for a tab
                // character.
                return new List<SelectionViewModel<string>>()
                {
                    new SelectionViewModel<string>("Semikolon", ";"),
                    new SelectionViewModel<string>("Komma", ","),
                    new SelectionViewModel<string>("Tabulator", "\t"),
                };
            }
        }

        /// <summary>
        /// Liste der verfügbaren Namenstrennzeichen
        /// </summary>
        public List<SelectionViewModel<string>> VerfuegbareTrennzeichenNamen
        {
            get
            {
                // Four name separators; the entry labelled for direct joining carries the empty
                // string as its value.
                return new List<SelectionViewModel<string>>()
                {
                    new SelectionViewModel<string>("Punkt", "."),
                    new SelectionViewModel<string>("Bindestrich", "-"),
                    new SelectionViewModel<string>("Unterstrich", "_"),
                    new SelectionViewModel<string>("Direkt Verbinden", ""),
                };
            }
        }

        /// <summary>
        /// Liste der verfügbaren Namenskonventionen
        /// </summary>
        public List<SelectionViewModel<Namenskonventionen>> VerfuegbareNamenskonventionen
        {
            get
            {
                // Thirteen conventions are offered, the same list for all four name convention
                // properties of students and teachers.
                return new List<SelectionViewModel<Namenskonventionen>>()
                {
                    new SelectionViewModel<Namenskonventionen>("mehrere Namen mit Bindestrich verbinden", Namenskonventionen.DoppelNamenMinus),
                    new SelectionViewModel<Namenskonventionen>("mehrere Namen direkt verbinden", Namenskonventionen.DoppelNamenKonkateniert),
                    new SelectionViewModel<Namenskonventionen>("nur erster Namensteil (Doppelnamen beibehalten)", Namenskonventionen.NurErsterNamensteil),
                    new SelectionViewModel<Namenskonventionen>("nur erster Namensteil (Doppelnamen trennen)", Namenskonventionen.NurEersterNamesteilBindestrichTrennen),
                    new SelectionViewModel<Namenskonventionen>("1. Buchstabe und 2 Ziffern (Ab V0.4)", Namenskonventionen.ErsterBuchstabeZweiZiffernAbV04),
                    new SelectionViewModel<Namenskonventionen>("1. Buchstabe und 2 Ziffern (Bis V0.3)", Namenskonventionen.ErsterBuchstabeZweiZiffern),
                    new SelectionViewModel<Namenskonventionen>("1. Buchstabe", Namenskonventionen.ErsterBuchstabe),
                    new SelectionViewModel<Namenskonventionen>("erste 2 Buchstaben und 2 Ziffern", Namenskonventionen.ZweiBuchstabenZweiZiffern),
                    new SelectionViewModel<Namenskonventionen>("erste 2 Buchstaben", Namenskonventionen.ZweiBuchstaben),
                    new SelectionViewModel<Namenskonventionen>("erste 3 Buchstaben und 2 Ziffern", Namenskonventionen.DreiBuchstabenZweiZiffern),
                    new SelectionViewModel<Namenskonventionen>("erste 3 Buchstaben", Namenskonventionen.DreiBuchstaben),
                    new SelectionViewModel<Namenskonventionen>("importierte ID verwenden", Namenskonventionen.ImportID),
                    new SelectionViewModel<Namenskonventionen>("nicht verwenden", Namenskonventionen.NichtVerwenden),
                };
            }
        }

        /// <summary>
        /// Liste der verfügbaren Kodierungen
        /// </summary>
        public List<SelectionViewModel<Kodierung>> VerfuegbareKodierungen
        {
            get
            {
                // Six encodings are offered, each mapped to one Kodierung value.
                return new List<SelectionViewModel<Kodierung>>()
                {
                    new SelectionViewModel<Kodierung>("ANSI", Kodierung.ANSI),
                    new SelectionViewModel<Kodierung>("UTF-7", Kodierung.UTF7),
                    new SelectionViewModel<Kodierung>("UTF-8", Kodierung.UTF8),
                    new SelectionViewModel<Kodierung>("UTF-32", Kodierung.UTF32),
                    new SelectionViewModel<Kodierung>("Unicode", Kodierung.Unicode),
                    new SelectionViewModel<Kodierung>("ASCII", Kodierung.ASCII),
                };
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public KonfigurationViewModel()
        {
            // The commands are bound to this instance's handler methods before anything else, so
            // the view can use them as soon as it is created.
            _Speichern = new StandardCommand(OnSpeichern);
            _Abbrechen = new StandardCommand(OnAbbrechen);
            _StufenbezeichnungenAendern = new StandardCommand(OnStufenbezeichnungenAendern);
            _KlassenbezeichnungenAendern = new StandardCommand(OnKlassenbezeichnungenAendern);

            // Must run before any property is set, because every change callback writes into the
            // static model, which stays null until LeseKonfig assigns it.
            LeseKonfig();
            // Copies each model value into its property; callbacks only fire where the model
            // differs from the registered default, and they then write the same value back, except
            // for group names, which come back trimmed.
            AktualisiereViewModel();
            // Writes the loaded model back at once, so the file exists and holds trimmed group
            // names; after a broken file was backed up, this replaces it with the new defaults.
            SpeicherKonfig();
        }

        /// <summary>
        /// Konfigurationsdialog öffnen.
        /// </summary>
        public void OeffneKonfigDialog()
        {
            // Refreshes the properties from the shared model first, so the dialog shows the
            // model's current values and not what this instance held before.
            AktualisiereViewModel();
            // A new view is created on every call, and _View is the window that OnSpeichern and
            // OnAbbrechen close.
            _View = new KonfigurationView(this);
            // ShowDialog is modal and returns once the window closes; if it is closed without
            // either command, the live edits stay in the shared model but are not written to disk.
            _View.ShowDialog();
        }

        /// <summary>
        /// Aktualisiert die für die Darstellung benötigten Eigenschaften aus dem Modell.
        /// </summary>
        private void AktualisiereViewModel()
        {
            // Each assignment goes through the property setter, so any value that differs from the
            // current property value triggers its callback and is written back to the same model.
            Schulnummer = KonfigurationModel.Schulnummer;
            StandardpasswortSchueler = KonfigurationModel.StandardpasswortSchueler;
            StandardpasswortLehrer = KonfigurationModel.StandardpasswortLehrer;
            TrennzeichenImportCSV = KonfigurationModel.TrennzeichenCSV;
            TrennzeichenSchuelerNamen = KonfigurationModel.TrennzeichenSchuelerNamen;
            TrennzeichenLehrerNamen = KonfigurationModel.TrennzeichenLehrerNamen;
            SchuelerVornamensKonvention = KonfigurationModel.SchuelerVornamenKonvention;
            SchuelerNachnamensKonvention = KonfigurationModel.SchuelerNachnamenKonvention;
            LehrerVornamensKonvention = KonfigurationModel.LehrerVornamenKonvention;
            LehrerNachnamensKonvention = KonfigurationModel.LehrerNachnamenKonvention;
            // Setting the two policies and the e-mail method fires callbacks that already set the
            // visibility flags; the next three assignments set the same results again from the
            // model.
            PasswortRichtlinieSchueler = KonfigurationModel.PasswortRichtlinieSchueler;
            PasswortRichtlinieLehrer = KonfigurationModel.PasswortRichtlinieLehrer;
            EMailGenerierung = KonfigurationModel.EmailGenerierung;
            // True only for the manual policy; for example ZufallNormal gives false and hides the
            // student password field.
            PasswortEingabeSichtbarSchueler = (KonfigurationModel.PasswortRichtlinieSchueler == PasswortRichtlinie.Manuell);
            // Same rule for teachers: ZufallKomplex gives false, Manuell gives true.
            PasswortEingabeSichtbarLehrer = (KonfigurationModel.PasswortRichtlinieLehrer == PasswortRichtlinie.Manuell);
            // True for either manual e-mail mode; SchulNrLogineo or SchulNrNRW give false and hide
            // the domain field.
            EMailEingabeSichtbar = (KonfigurationModel.EmailGenerierung == EMailGenerierung.ManuelleDomain || KonfigurationModel.EmailGenerierung == EMailGenerierung.ManuelleSubdomain);
            // Passes through OnLehrerGruppeCoercing, so a model value of " Kollegium " becomes
            // "Kollegium" and the callback writes the trimmed text back to the model.
            LehrerGruppe = KonfigurationModel.LehrerGruppe;
            // Trimmed the same way by OnSchuelerGruppeCoercing before the callback stores it in
            // the model.
            SchuelerGruppe = KonfigurationModel.SchuelerGruppe;
            StufengruppenAnlegen = KonfigurationModel.StufengruppenAnlegen;
            CohortKlassenAnlegen = KonfigurationModel.CohortKlassenAnlegen;
            CohortSchuelerGruppeAnlegen = KonfigurationModel.CohortSchuelerGruppeAnlegen;
            CohortLehrerGruppeAnlegen = KonfigurationModel.CohortLehrerGruppeAnlegen;
            ImportierteIDVerwenden = KonfigurationModel.ImportierteIDVerwenden;
            PDFVorlageVerwenden = KonfigurationModel.PDFVorlageVerwenden;
            PDFZweiSchuelerProSeite = KonfigurationModel.PDFZweiSchuelerProSeite;
            Einstiegsstufe = KonfigurationModel.Einstiegsstufe;
            UserNameKleinbuchstaben = KonfigurationModel.UserNameKleinbuchstaben;
            // Copied like the other flags; the callback writes it back only if it differs from the
            // property's current value.
            ImportiertenNutzernamenVerwenden =  KonfigurationModel.ImportiertenNutzernamenVerwenden;
            PDFEtikettenAnzahlHorizontal = KonfigurationModel.PDFEtikettenAnzahlHorizontal;
            PDFEtikettenAnzahlVertikal = KonfigurationModel.PDFEtikettenAnzahlVertikal;
            PDFEtikettenRandLinks = KonfigurationModel.PDFEtikettenRandLinks;
            PDFEtikettenRandOben = KonfigurationModel.PDFEtikettenRandOben;
            PDFEtikettenRandRechts = KonfigurationModel.PDFEtikettenRandRechts;
            PDFEtikettenRandUnten = KonfigurationModel.PDFEtikettenRandUnten;
            ProfileFieldKlasseNutzen = KonfigurationModel.ProfileFieldKlasseNutzen;
            ProfileFieldLehrerinNutzen = KonfigurationModel.ProfileFieldLehrerinNutzen;
            ImportierteEMailVerwenden = KonfigurationModel.ImportierteEMailVerwenden;
            Kodierung = KonfigurationModel.Kodierung;
            // The model field ManuelleDomain feeds IndividuelleDomain, the reverse of
            // OnIndividuelleDomainPropertyChanged.
            IndividuelleDomain = KonfigurationModel.ManuelleDomain;
        }

        #region Dependency-Property change-Methoden

        /// <summary>
        /// Die dependency property<see cref="SchulnummerProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnSchulnummerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callbacks are static and write into whatever model the static property holds at
            // that moment, no matter which instance d raised the change.
            KonfigurationModel.Schulnummer = (int)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="EinstiegsstufeProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnEinstiegsstufeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Stored without a range check; any int the binding delivers ends up in the model.
            KonfigurationModel.Einstiegsstufe = (int)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="StandardpasswortSchuelerProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnStandardpasswortSchuelerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The password text is copied as given, including null if the property is cleared.
            KonfigurationModel.StandardpasswortSchueler = (string)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="StandardpasswortLehrerProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnStandardpasswortLehrerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.StandardpasswortLehrer = (string)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="LehrerGruppeProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnLehrerGruppeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.LehrerGruppe = (string)e.NewValue;
        }

        /// <summary>
        /// Coert die dependency property<see cref="LehrerGruppeProperty"/>, sodass leerzeichen am Ende und Anfang
        /// immer entfernt werden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="baseValue">Änderung</param>
        private static object OnLehrerGruppeCoercing(DependencyObject d, object baseValue)
        {
            // Turns the incoming value into text: null becomes "", anything else its ToString
            // result.
            string value = null;
            if (baseValue == null)
                value = "";
            else
                value = baseValue.ToString();

            // The trimmed text becomes the effective property value, so "  Lehrer " is stored and
            // passed to OnLehrerGruppeChanged as "Lehrer", and "   " becomes "".
            return value.Trim();
        }

        /// <summary>
        /// Coert die dependency property<see cref="SchuelerGruppeProperty"/>, sodass leerzeichen am Ende und Anfang
        /// immer entfernt werden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="baseValue">Änderung</param>
        private static object OnSchuelerGruppeCoercing(DependencyObject d, object baseValue)
        {
            // Same normalisation as for the teacher group: null is mapped to "" so Trim never runs
            // on null.
            string value = null;
            if (baseValue == null)
                value = "";
            else
                value = baseValue.ToString();

            // The trimmed result is what OnSchuelerGruppeChanged receives as the new value.
            return value.Trim();
        }

        /// <summary>
        /// Die dependency property<see cref="SchuelerGruppeProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnSchuelerGruppeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Receives the already coerced value, so the model never gets surrounding spaces from
            // this property.
            KonfigurationModel.SchuelerGruppe = (string)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="PasswortRichtlinieSchuelerProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnPasswortRichtlinieSchuelerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes the policy first and then derives the visibility flag from the model; d can
            // be cast because the property is registered with KonfigurationViewModel as owner.
            KonfigurationModel.PasswortRichtlinieSchueler = (PasswortRichtlinie)e.NewValue;
            ((KonfigurationViewModel)d).PasswortEingabeSichtbarSchueler = (KonfigurationModel.PasswortRichtlinieSchueler == PasswortRichtlinie.Manuell);
        }

        /// <summary>
        /// Die dependency property<see cref="PasswortRichtlinieLehrerProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnPasswortRichtlinieLehrerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes the teacher policy and then sets the teacher password field's visibility on
            // the instance that changed.
            KonfigurationModel.PasswortRichtlinieLehrer = (PasswortRichtlinie)e.NewValue;
            ((KonfigurationViewModel)d).PasswortEingabeSichtbarLehrer = (KonfigurationModel.PasswortRichtlinieLehrer == PasswortRichtlinie.Manuell);
        }

        /// <summary>
        /// Die dependency property<see cref="EMailGenerierungProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnEMailGenerierungChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Stores the e-mail method and shows the domain field only for the two manual modes.
            KonfigurationModel.EmailGenerierung = (EMailGenerierung)e.NewValue;
            ((KonfigurationViewModel)d).EMailEingabeSichtbar = (KonfigurationModel.EmailGenerierung == EMailGenerierung.ManuelleDomain || KonfigurationModel.EmailGenerierung == EMailGenerierung.ManuelleSubdomain);
        }

        /// <summary>
        /// Die dependency property<see cref="TrennzeichenImportCSVProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnTrennzeichenImportChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Writes into the model field TrennzeichenCSV.
            KonfigurationModel.TrennzeichenCSV = (string)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="KodierungProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnKodierungChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.Kodierung = (Kodierung)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="TrennzeichenSchuelerNamenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnTrennzeichenSchuelerNamenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.TrennzeichenSchuelerNamen = (string)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="TrennzeichenLehrerNamenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnTrennzeichenLehrerNamenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.TrennzeichenLehrerNamen = (string)e.NewValue;
        }

        /// <summary>
        /// Eine der dependency properties der Namenskonventionen ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnNamensKonventionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Picks the model field by the name the property was registered with; this works only
            // while each registered name equals the wrapper property's name, and an unmatched name
            // falls through and changes nothing.
            switch (e.Property.Name)
            {
                case nameof(LehrerNachnamensKonvention):
                    // Cast is valid because all four convention properties are registered with
                    // type Namenskonventionen.
                    KonfigurationModel.LehrerNachnamenKonvention = (Namenskonventionen)e.NewValue;
                    break;
                case nameof(LehrerVornamensKonvention):
                    KonfigurationModel.LehrerVornamenKonvention = (Namenskonventionen)e.NewValue;
                    break;
                case nameof(SchuelerNachnamensKonvention):
                    KonfigurationModel.SchuelerNachnamenKonvention = (Namenskonventionen)e.NewValue;
                    break;
                case nameof(SchuelerVornamensKonvention):
                    KonfigurationModel.SchuelerVornamenKonvention = (Namenskonventionen)e.NewValue;
                    break;
            }
        }

        /// <summary>
        /// Die dependency property<see cref="StufengruppenAnlegenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnStufengruppenAnlegenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.StufengruppenAnlegen = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="CohortKlassenAnlegenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnCohortKlassenAnlegenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.CohortKlassenAnlegen = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="CohortSchuelerGruppeAnlegenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnCohortSchuelerGruppeAnlegenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.CohortSchuelerGruppeAnlegen = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="CohortLehrerGruppeAnlegenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnCohortLehrerGruppeAnlegenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.CohortLehrerGruppeAnlegen = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="ImportierteIDVerwendenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnImportierteIDVerwendenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.ImportierteIDVerwenden = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="PDFVorlageVerwendenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnPDFVorlageVerwendenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.PDFVorlageVerwenden = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="PDFZweiSchuelerProSeiteProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnPDFZweiSchuelerProSeiteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.PDFZweiSchuelerProSeite = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="UserNameKleinbuchstabenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnUserNameKleinbuchstabenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.UserNameKleinbuchstaben = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="ImportiertenNutzernamenVerwendenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnImportiertenNutzernamenVerwendenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.ImportiertenNutzernamenVerwenden = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="ImportierteEMailVerwendenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnImportierteEMailVerwendenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.ImportierteEMailVerwenden = (bool)e.NewValue;
        }

        /// <summary>
        /// Eine der dependency properties der PDF-Etiketten ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnPDFEtikettenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Dispatches by registered name like the name convention callback; the casts must
            // match the registered types, int for the counts and double for the margins.
            switch (e.Property.Name)
            {
                case nameof(PDFEtikettenAnzahlHorizontal):
                    // An int count such as the default of three labels side by side is stored
                    // unchanged.
                    KonfigurationModel.PDFEtikettenAnzahlHorizontal = (int)e.NewValue;
                    break;
                case nameof(PDFEtikettenAnzahlVertikal):
                    KonfigurationModel.PDFEtikettenAnzahlVertikal = (int)e.NewValue;
                    break;
                case nameof(PDFEtikettenRandLinks):
                    // Margins are stored as double exactly as the binding delivered them.
                    KonfigurationModel.PDFEtikettenRandLinks = (double)e.NewValue;
                    break;
                case nameof(PDFEtikettenRandRechts):
                    KonfigurationModel.PDFEtikettenRandRechts = (double)e.NewValue;
                    break;
                case nameof(PDFEtikettenRandOben):
                    KonfigurationModel.PDFEtikettenRandOben = (double)e.NewValue;
                    break;
                case nameof(PDFEtikettenRandUnten):
                    KonfigurationModel.PDFEtikettenRandUnten = (double)e.NewValue;
                    break;
            }
        }

        /// <summary>
        /// Die dependency property<see cref="ProfileFieldKlasseNutzenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnProfileFieldKlasseNutzenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.ProfileFieldKlasseNutzen = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="ProfileFieldLehrerinNutzenProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnProfileFieldLehrerinNutzenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            KonfigurationModel.ProfileFieldLehrerinNutzen = (bool)e.NewValue;
        }

        /// <summary>
        /// Die dependency property<see cref="IndividuelleDomainProperty"/> ist verändert worden
        /// </summary>
        /// <param name="d">aufrufendes Objekt</param>
        /// <param name="e">Änderung</param>
        private static void OnIndividuelleDomainPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Stored in the model as ManuelleDomain.
            KonfigurationModel.ManuelleDomain = (string)e.NewValue;
        }

        #endregion

        #region Commandmethoden

        /// <summary>
        /// Speichert die Änderungen der Daten auf der Festplatte
        /// </summary>
        private void OnSpeichern()
        {
            // The model already holds every edit from the change callbacks, so saving only writes
            // it to disk.
            SpeicherKonfig();
            // _View is set by OeffneKonfigDialog, so this command is meant to run only while that
            // dialog is open.
            _View.Close();
        }

        /// <summary>
        /// Verwirft alle Änderungen und lädt die Konfigurationsdaten aus dem gespeicherten Zustand.
        /// </summary>
        private void OnAbbrechen()
        {
            // Rereading the file replaces the shared model object, which drops every unsaved edit,
            // including changes made in the Stufen and Klassen dialogs.
            LeseKonfig();
            // Resets the properties to the reloaded values; the callbacks that fire write those
            // same values into the new model.
            AktualisiereViewModel();
            _View.Close();
        }

        /// <summary>
        /// Stufenbezeichnungserweiterungsdialog wird geöffnet.
        /// </summary>
        private void OnStufenbezeichnungenAendern()
        {
            // Opens the assignment dialog titled "Stufenbezeichnungen", filled with one entry per
            // stored assignment using its Kurzbezeichnung and aktuelleStufe.
            StufenbezeichnungsViewModel viewModel = new StufenbezeichnungsViewModel("Stufenbezeichnungen");
            foreach (var zuweisung in KonfigurationModel.Stufenbezeichnungen)
                viewModel.Zuweisungen.Add(new StufenbezeichnungsViewModel.StufenbezeichnungsEintragViewModel(zuweisung.Kurzbezeichnung, zuweisung.aktuelleStufe));
            // Modal; the model list is not touched while the dialog is open.
            viewModel.ShowDialog();

            // Only a saved dialog replaces the list; on any other close the model's assignments
            // stay as they were.
            if (viewModel.Gespeichert)
            {
                // Clearing and refilling means entries deleted in the dialog disappear and the
                // order follows the dialog's list.
                KonfigurationModel.Stufenbezeichnungen.Clear();
                foreach (var zuweisung in viewModel.Zuweisungen)
                {
                    // Each entry is stored as its entered name, a second form made by MappeUmlaute
                    // with every space removed, and its Jahrgangsstufe; for example a mapped "Q 1"
                    // is kept as "Q1".
                    KonfigurationModel.Stufenbezeichnungen.Add((zuweisung.Stufenbezeichnung, DatenModifizierung.MappeUmlaute(zuweisung.Stufenbezeichnung).Replace(" ", ""), zuweisung.Jahrgangsstufe));
                }
            }
        }

        /// <summary>
        /// Klassenbezeichnungserweiterungsdialog wird geöffnet.
        /// </summary>
        private void OnKlassenbezeichnungenAendern()
        {
            // Same dialog type as for Stufen, titled "Klassenbezeichnungen" and filled from the
            // class assignments.
            StufenbezeichnungsViewModel viewModel = new StufenbezeichnungsViewModel("Klassenbezeichnungen");
            foreach (var zuweisung in KonfigurationModel.Klassenbezeichnungen)
                viewModel.Zuweisungen.Add(new StufenbezeichnungsViewModel.StufenbezeichnungsEintragViewModel(zuweisung.Kurzbezeichnung, zuweisung.aktuelleStufe));
            viewModel.ShowDialog();

            // As with Stufen, only a saved dialog changes the class list in the model.
            if (viewModel.Gespeichert)
            {
                KonfigurationModel.Klassenbezeichnungen.Clear();
                foreach (var zuweisung in viewModel.Zuweisungen)
                {
                    // Stored like the Stufen entries: entered name, mapped form without spaces,
                    // and Jahrgangsstufe; these changes reach disk only through SpeicherKonfig.
                    KonfigurationModel.Klassenbezeichnungen.Add((zuweisung.Stufenbezeichnung, DatenModifizierung.MappeUmlaute(zuweisung.Stufenbezeichnung).Replace(" ", ""), zuweisung.Jahrgangsstufe));
                }
            }
        }
        #endregion


        /// <summary>
        /// Registered names must equal the wrapper properties' names, because the shared callbacks
        /// compare them with nameof; the default only applies until AktualisiereViewModel copies in
        /// the model value.
        /// </summary>
        private static readonly DependencyProperty SchulnummerProperty = DependencyProperty.Register("Schulnummer", typeof(int), typeof(KonfigurationViewModel)
            , new PropertyMetadata(0, OnSchulnummerChanged));

        /// <summary>
        /// Default 1 is the value the constructor compares against, so a model value of 1 fires no
        /// callback.
        /// </summary>
        private static readonly DependencyProperty EinstiegsstufeProperty = DependencyProperty.Register("Einstiegsstufe", typeof(int), typeof(KonfigurationViewModel)
            , new PropertyMetadata(1, OnEinstiegsstufeChanged));

        /// <summary>
        /// Default for the student policy; a model holding ZufallNormal fires no callback when
        /// copied in.
        /// </summary>
        private static readonly DependencyProperty PasswortRichtlinieSchuelerProperty = DependencyProperty.Register("PasswortRichtlinieSchueler", typeof(PasswortRichtlinie), typeof(KonfigurationViewModel)
            , new PropertyMetadata(PasswortRichtlinie.ZufallNormal, OnPasswortRichtlinieSchuelerChanged));

        private static readonly DependencyProperty PasswortRichtlinieLehrerProperty = DependencyProperty.Register("PasswortRichtlinieLehrer", typeof(PasswortRichtlinie), typeof(KonfigurationViewModel)
            , new PropertyMetadata(PasswortRichtlinie.ZufallKomplex, OnPasswortRichtlinieLehrerChanged));

        /// <summary>
        /// The default e-mail method is SchulNrLogineo, which leaves the domain field hidden.
        /// </summary>
        private static readonly DependencyProperty EMailGenerierungProperty = DependencyProperty.Register("EMailGenerierung", typeof(EMailGenerierung), typeof(KonfigurationViewModel)
            , new PropertyMetadata(EMailGenerierung.SchulNrLogineo, OnEMailGenerierungChanged));

        private static readonly DependencyProperty StandardpasswortSchuelerProperty = DependencyProperty.Register("StandardpasswortSchueler", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata("changeMe", OnStandardpasswortSchuelerChanged));

        private static readonly DependencyProperty StandardpasswortLehrerProperty = DependencyProperty.Register("StandardpasswortLehrer", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata("changeMe", OnStandardpasswortLehrerChanged));

        /// <summary>
        /// Registers the trimming coercion together with the change callback, so every assigned
        /// value is trimmed before it is stored.
        /// </summary>
        private static readonly DependencyProperty LehrerGruppeProperty = DependencyProperty.Register("LehrerGruppe", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata("Kollegium", OnLehrerGruppeChanged, OnLehrerGruppeCoercing));

        /// <summary>
        /// Same default text as the teacher group until the model value is copied in.
        /// </summary>
        private static readonly DependencyProperty SchuelerGruppeProperty = DependencyProperty.Register("SchuelerGruppe", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata("Kollegium", OnSchuelerGruppeChanged, OnSchuelerGruppeCoercing));

        /// <summary>
        /// Default separator is the semicolon, one of the three values offered in the CSV list.
        /// </summary>
        private static readonly DependencyProperty TrennzeichenImportCSVProperty = DependencyProperty.Register("TrennzeichenImportCSV", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata(";", OnTrennzeichenImportChanged));

        private static readonly DependencyProperty KodierungProperty = DependencyProperty.Register("Kodierung", typeof(Kodierung), typeof(KonfigurationViewModel)
            , new PropertyMetadata(Kodierung.UTF8, OnKodierungChanged));

        private static readonly DependencyProperty TrennzeichenSchuelerNamenProperty = DependencyProperty.Register("TrennzeichenSchuelerNamen", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata(";", OnTrennzeichenSchuelerNamenChanged));

        private static readonly DependencyProperty TrennzeichenLehrerNamenProperty = DependencyProperty.Register("TrennzeichenLehrerNamen", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata(";", OnTrennzeichenLehrerNamenChanged));

        /// <summary>
        /// The four name convention registrations all use OnNamensKonventionChanged.
        /// </summary>
        private static readonly DependencyProperty SchuelerVornamensKonventionProperty = DependencyProperty.Register("SchuelerVornamensKonvention", typeof(Namenskonventionen), typeof(KonfigurationViewModel)
            , new PropertyMetadata(Namenskonventionen.NurErsterNamensteil, OnNamensKonventionChanged));

        private static readonly DependencyProperty SchuelerNachnamensKonventionProperty = DependencyProperty.Register("SchuelerNachnamensKonvention", typeof(Namenskonventionen), typeof(KonfigurationViewModel)
            , new PropertyMetadata(Namenskonventionen.DoppelNamenKonkateniert, OnNamensKonventionChanged));

        private static readonly DependencyProperty LehrerVornamensKonventionProperty = DependencyProperty.Register("LehrerVornamensKonvention", typeof(Namenskonventionen), typeof(KonfigurationViewModel)
            , new PropertyMetadata(Namenskonventionen.NurErsterNamensteil, OnNamensKonventionChanged));

        private static readonly DependencyProperty StufengruppenAnlegenProperty = DependencyProperty.Register("StufengruppenAnlegen", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnStufengruppenAnlegenChanged));

        private static readonly DependencyProperty CohortKlassenAnlegenProperty = DependencyProperty.Register("CohortKlassenAnlegen", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnCohortKlassenAnlegenChanged));

        private static readonly DependencyProperty CohortSchuelerGruppeAnlegenProperty = DependencyProperty.Register("CohortSchuelerGruppeAnlegen", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnCohortSchuelerGruppeAnlegenChanged));

        private static readonly DependencyProperty CohortLehrerGruppeAnlegenProperty = DependencyProperty.Register("CohortLehrerGruppeAnlegen", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnCohortLehrerGruppeAnlegenChanged));

        private static readonly DependencyProperty ImportierteIDVerwendenProperty = DependencyProperty.Register("ImportierteIDVerwenden", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnImportierteIDVerwendenChanged));

        private static readonly DependencyProperty PDFVorlageVerwendenProperty = DependencyProperty.Register("PDFVorlageVerwenden", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnPDFVorlageVerwendenChanged));

        private static readonly DependencyProperty PDFZweiSchuelerProSeiteProperty = DependencyProperty.Register("PDFZweiSchuelerProSeite", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false, OnPDFZweiSchuelerProSeiteChanged));

        /// <summary>
        /// The default must match the registered type exactly; 3 and 8 are int literals, matching
        /// typeof(int).
        /// </summary>
        private static readonly DependencyProperty PDFEtikettenAnzahlHorizontalProperty = DependencyProperty.Register("PDFEtikettenAnzahlHorizontal", typeof(int), typeof(KonfigurationViewModel)
            , new PropertyMetadata(3, OnPDFEtikettenChanged));

        private static readonly DependencyProperty PDFEtikettenAnzahlVertikalProperty = DependencyProperty.Register("PDFEtikettenAnzahlVertikal", typeof(int), typeof(KonfigurationViewModel)
            , new PropertyMetadata(8, OnPDFEtikettenChanged));

        /// <summary>
        /// Written as 0.0 because a plain 0 is an int and WPF rejects a default whose type differs
        /// from the registered double.
        /// </summary>
        private static readonly DependencyProperty PDFEtikettenRandObenProperty = DependencyProperty.Register("PDFEtikettenRandOben", typeof(double), typeof(KonfigurationViewModel)
            , new PropertyMetadata(0.0, OnPDFEtikettenChanged));

        private static readonly DependencyProperty PDFEtikettenRandUntenProperty = DependencyProperty.Register("PDFEtikettenRandUnten", typeof(double), typeof(KonfigurationViewModel)
            , new PropertyMetadata(0.0, OnPDFEtikettenChanged));

        private static readonly DependencyProperty PDFEtikettenRandRechtsProperty = DependencyProperty.Register("PDFEtikettenRandRechts", typeof(double), typeof(KonfigurationViewModel)
            , new PropertyMetadata(0.0, OnPDFEtikettenChanged));

        private static readonly DependencyProperty PDFEtikettenRandLinksProperty = DependencyProperty.Register("PDFEtikettenRandLinks", typeof(double), typeof(KonfigurationViewModel)
            , new PropertyMetadata(0.0, OnPDFEtikettenChanged));

        private static readonly DependencyProperty ProfileFieldKlasseNutzenProperty = DependencyProperty.Register("ProfileFieldKlasseNutzen", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(true, OnProfileFieldKlasseNutzenChanged));

        private static readonly DependencyProperty ProfileFieldLehrerinNutzenProperty = DependencyProperty.Register("ProfileFieldLehrerinNutzen", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(true, OnProfileFieldLehrerinNutzenChanged));

        /// <summary>
        /// The empty string is the starting value until the model's ManuelleDomain is copied in.
        /// </summary>
        private static readonly DependencyProperty IndividuelleDomainProperty = DependencyProperty.Register("IndividuelleDomain", typeof(string), typeof(KonfigurationViewModel)
            , new PropertyMetadata("", OnIndividuelleDomainPropertyChanged));

        private static readonly DependencyProperty LehrerNachnamensKonventionProperty = DependencyProperty.Register("LehrerNachnamensKonvention", typeof(Namenskonventionen), typeof(KonfigurationViewModel)
            , new PropertyMetadata(Namenskonventionen.DoppelNamenKonkateniert, OnNamensKonventionChanged));

        /// <summary>
        /// Registered without a callback, so this flag lives only on the view model and is rebuilt
        /// from the password policy.
        /// </summary>
        private static readonly DependencyProperty PasswortEingabeSichtbarSchuelerProperty = DependencyProperty.Register("PasswortEingabeSichtbarSchueler", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false));

        private static readonly DependencyProperty PasswortEingabeSichtbarLehrerProperty = DependencyProperty.Register("PasswortEingabeSichtbarLehrer", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false));

        /// <summary>
        /// No callback either; derived from the e-mail method in AktualisiereViewModel and
        /// OnEMailGenerierungChanged.
        /// </summary>
        private static readonly DependencyProperty EMailEingabeSichtbarProperty = DependencyProperty.Register("EMailEingabeSichtbar", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(false));

        /// <summary>
        /// Starts true, as do the next two switches, until the model's value replaces it.
        /// </summary>
        private static readonly DependencyProperty UserNameKleinbuchstabenProperty = DependencyProperty.Register("UserNameKleinbuchstaben", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(true, OnUserNameKleinbuchstabenChanged));

        private static readonly DependencyProperty ImportiertenNutzernamenVerwendenProperty = DependencyProperty.Register("ImportiertenNutzernamenVerwenden", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(true, OnImportiertenNutzernamenVerwendenChanged));

        private static readonly DependencyProperty ImportierteEMailVerwendenProperty = DependencyProperty.Register("ImportierteEMailVerwenden", typeof(bool), typeof(KonfigurationViewModel)
            , new PropertyMetadata(true, OnImportierteEMailVerwendenChanged));

        /// <summary>
        /// Logik der Schaltfläche Speichern
        /// </summary>
        private StandardCommand _Speichern;

        /// <summary>
        /// Logik der Schaltfläche Abbrechen
        /// </summary>
        private StandardCommand _Abbrechen;

        /// <summary>
        /// Logik der Schaltfläche StufenbezeichnungenÄndern
        /// </summary>
        private StandardCommand _StufenbezeichnungenAendern;

        /// <summary>
        /// Logik der Schaltfläche Klassenbezeichnungen ändern
        /// </summary>
        private StandardCommand _KlassenbezeichnungenAendern;        

        /// <summary>
        /// View des Konfigurationsdialogs
        /// </summary>
        private KonfigurationView _View;

        #region statische Methoden

        /// <summary>
        /// Konfiguration speichern.
        /// </summary>
        public static void SpeicherKonfig()
        {
            // The old file is deleted first because FileMode.OpenOrCreate does not shorten an
            // existing file; writing 1500 bytes over a 2000-byte file would leave 500 old bytes
            // after the new XML. File.Delete does nothing if the file is missing.
            File.Delete(App.KonfigVerzeichnis + "Konfig.xml");
            // XmlSerializer writes the model's public read-write members; the type must have a
            // public parameterless constructor, which new KonfigurationModel() also uses.
            var serializer = new XmlSerializer(typeof(KonfigurationModel));
            // The file name is appended to App.KonfigVerzeichnis without a separator, so that
            // string must already end with one.
            using (var fs = new FileStream(App.KonfigVerzeichnis + "Konfig.xml", FileMode.OpenOrCreate))
            {
                // Serializes whatever model the static property holds, including all edits made
                // through the dialog so far; the using block closes the stream even if
                // serialization throws.
                serializer.Serialize(fs, KonfigurationModel);
            }
        }

        /// <summary>
        /// Konfiguration aus dem Programmordner lesen.
        /// </summary>
        private static void LeseKonfig()
        {
            // The file is read only if it exists; otherwise a new model is created below.
            if (File.Exists(App.KonfigVerzeichnis + "Konfig.xml"))
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(KonfigurationModel));
                    // The file is known to exist here, so OpenOrCreate just opens it for reading.
                    using (var fs = new FileStream(App.KonfigVerzeichnis + "Konfig.xml", FileMode.OpenOrCreate))
                    {
                        // Replaces the shared model object; from now on every change callback
                        // writes into this new instance.
                        KonfigurationModel = (KonfigurationModel)serializer.Deserialize(fs);
                    }        
                    
                    KonfigurationModel.InitialisiereLeereFelder();
                }
                catch(Exception)
                {
                    // Any read or parse failure keeps a copy named "Konfig" plus a yyyyMMdd_HHmmss
                    // time stamp; the broken Konfig.xml stays until the next SpeicherKonfig, which
                    // the constructor runs right away.
                    File.Copy(App.KonfigVerzeichnis + "Konfig.xml", App.KonfigVerzeichnis + "Konfig" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xml");
                    // After a failure the settings start from a new model, so all stored values
                    // fall back to the model's defaults.
                    KonfigurationModel = new KonfigurationModel();
                    KonfigurationModel.InitialisiereLeereFelder();
                }                
            }
            else
            {
                // With no file present a new model is used; the constructor's following
                // SpeicherKonfig then creates the file.
                KonfigurationModel = new KonfigurationModel();
                KonfigurationModel.InitialisiereLeereFelder();
            }                    

            // Every path ends with this call, so the properties copied next by
            // AktualisiereViewModel read a model on which InitialisiereLeereFelder has run.
            KonfigurationModel.InitialisiereLeereFelder();
        }
        #endregion
    }
}

/*
 * Holds the converter's settings and the shared base for imported users. KonfigurationModel
 * carries the school number, naming, password, e-mail, CSV and PDF label settings.
 * InitialisiereStandardwerte fills these by school form, and InitialisiereLeereFelder adds the
 * column search words; each group name also keeps a derived export form.
 * ImportDatumZuweisungsModel<T> pairs one value read from an import column with a replacement of
 * type T. UserModel is the abstract base whose e-mail and CSV output read the settings through
 * KonfigurationViewModel.KonfigurationModel, and whose PDF methods create or reuse pages and leave
 * the drawing to subclass methods.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using QRCoder;
using KonverterSchILDLogineoLMS.ViewModel;
using KonverterSchILDLogineoLMS.Model.Enums;


namespace KonverterSchILDLogineoLMS.Model
{
    /// <summary>
    /// The properties with public setters are plain settings; the ones marked XmlIgnore are
    /// computed and are skipped by XmlSerializer.
    /// </summary>
    public class KonfigurationModel : ModelBase
    {
        /// <summary>
        /// Set only by the LehrerGruppe setter, so a loaded LehrerGruppe value also restores this
        /// export form.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string LehrerGruppeExport { get; private set; }
        [System.Xml.Serialization.XmlIgnore]
        public string SchuelerGruppeExport { get; private set; }

        /// <summary>
        /// The lists start empty rather than null, so InitialisiereLeereFelder can test Count and
        /// other code can add entries without null checks.
        /// </summary>
        public KonfigurationModel ()
        {
            Stufenbezeichnungen = new List<(string, string, int)>();
            Klassenbezeichnungen = new List<(string, string, int)>();

            ImportSpaltenSuchwoerter = new List<(ImportSpalten, List<string>)>();
        }

        /// <summary>
        /// Any school form other than the two handled leaves the naming, separator, password and
        /// starting-grade fields unchanged; all other defaults below are set for every form.
        /// </summary>
        public void InitialisiereStandardwerte(int schulNr, SchulForm schulForm)
        {
            Schulnummer = schulNr;

            // Primary school: grades start at 1, and student names are joined with an empty
            // separator.
            if (schulForm == SchulForm.Grundschule)
            {

                Einstiegsstufe = 1;
                PasswortRichtlinieSchueler = PasswortRichtlinie.LexikalischZweiZiffern;
                PasswortRichtlinieLehrer = PasswortRichtlinie.ZufallKomplex;
                TrennzeichenSchuelerNamen = "";
                TrennzeichenLehrerNamen = ".";
                SchuelerVornamenKonvention = Namenskonventionen.NurEersterNamesteilBindestrichTrennen;
                SchuelerNachnamenKonvention = Namenskonventionen.ErsterBuchstabeZweiZiffernAbV04;
                LehrerVornamenKonvention = Namenskonventionen.NurErsterNamensteil;
                LehrerNachnamenKonvention = Namenskonventionen.DoppelNamenKonkateniert;
            }

            // Secondary school: grades start at 5, and students get the same name conventions as
            // teachers.
            if (schulForm == SchulForm.WeiterführendeSchule)
            {

                Einstiegsstufe = 5;
                PasswortRichtlinieSchueler = PasswortRichtlinie.ZufallNormal;
                PasswortRichtlinieLehrer = PasswortRichtlinie.ZufallKomplex;
                TrennzeichenSchuelerNamen = ".";
                TrennzeichenLehrerNamen = ".";
                SchuelerVornamenKonvention = Namenskonventionen.NurErsterNamensteil;
                SchuelerNachnamenKonvention = Namenskonventionen.DoppelNamenKonkateniert;
                LehrerVornamenKonvention = Namenskonventionen.NurErsterNamensteil;
                LehrerNachnamenKonvention = Namenskonventionen.DoppelNamenKonkateniert;
            }

            // Assigning through the setters also computes LehrerGruppeExport and
            // SchuelerGruppeExport.
            LehrerGruppe = "Kollegium";
            SchuelerGruppe = "SchuelerInnen";
            EmailGenerierung = EMailGenerierung.SchulNrLogineo;
            TrennzeichenCSV = ";";
            Kodierung = Kodierung.UTF8;

            PDFVorlageVerwenden = false;
            PDFZweiSchuelerProSeite = false;

            // Label sheet of 3 × 8 = 24 labels per page, with margins given as plain numbers.
            PDFEtikettenAnzahlHorizontal = 3;
            PDFEtikettenAnzahlVertikal = 8;
            PDFEtikettenRandLinks = 0.94;
            PDFEtikettenRandOben = 1.31;
            PDFEtikettenRandRechts = 0.79;
            PDFEtikettenRandUnten = 1.09;

            UserNameKleinbuchstaben = true;

            StufengruppenAnlegen = true;
            CohortKlassenAnlegen = true;

            CohortSchuelerGruppeAnlegen = true;
            CohortLehrerGruppeAnlegen = true;

            ProfileFieldKlasseNutzen = false;
            ProfileFieldLehrerinNutzen = false;

            ImportiertenNutzernamenVerwenden = false;
            ImportierteEMailVerwenden = false;
            ImportierteIDVerwenden = false;
        }

        public void InitialisiereLeereFelder()
        {
            // Fills the search words only when the list is empty, so any list already loaded or
            // edited is kept as it is.
            if (ImportSpaltenSuchwoerter.Count == 0)
            {
                ImportSpaltenSuchwoerter.Add((ImportSpalten.Vorname, new List<string> { "vorname", "vor name", "first name", "firstname" }));
                ImportSpaltenSuchwoerter.Add((ImportSpalten.Nachname, new List<string> { "nachname", "nach name", "familien name", "familienname", "zuname", "zu name", "last name", "lastname" }));
                ImportSpaltenSuchwoerter.Add((ImportSpalten.Klasse, new List<string> { "klasse", "klassenname", "Klassen Name", "class", "classname", "class name", "Profile_Field_Klasse", "Profile_Field_Class", "ProfileFieldKlasse", "ProfileFieldClass" }));
                ImportSpaltenSuchwoerter.Add((ImportSpalten.EMail, new List<string> { "email", "e mail", "e-mail", "emailadresse", "email adresse", "e mail adresse", "e-mail-adresse", "e-mail adresse", "mail", "mailadresse", "mail adresse", "mail-adresse" }));
                ImportSpaltenSuchwoerter.Add((ImportSpalten.NutzerName, new List<string> { "nutzer", "nutzername", "nutzer name", "username", "user name", "user" }));
                ImportSpaltenSuchwoerter.Add((ImportSpalten.ID, new List<string> { "id", "identification", "identifikation", "nutzer-id", "nutzerid", "nutzer id", "user-id", "userrid", "user id", "idnr", "id nr", "idnumber", "id number" }));
                ImportSpaltenSuchwoerter.Add((ImportSpalten.LehrerIn, new List<string> { "Lehrer", "Lehrerin", "Lehrer*in", "Profile_field_lehrer_in", "Profile_field_lehrer", "profileFieldLehrer", "ProfileFieldLehrerIn" }));
            }
        }


        public int Schulnummer { get; set; }

        public int Einstiegsstufe { get; set; }


        string _LehrerGruppe;
        /// <summary>
        /// Each write to this property also recomputes LehrerGruppeExport. Writing the backing
        /// field directly would leave the export form stale.
        /// </summary>
        public string LehrerGruppe 
        {
            get
            {
                return _LehrerGruppe;
            }
            set
            {
                _LehrerGruppe = value;
                // The group name is passed through DatenModifizierung.MappeUmlaute and then all
                // spaces are removed.
                LehrerGruppeExport = DatenModifizierung.MappeUmlaute(_LehrerGruppe).Replace(" ", "");
            }
        }


        string _SchuelerGruppe;
        public string SchuelerGruppe 
        {
            get
            {
                return _SchuelerGruppe;
            }
            set
            {
                _SchuelerGruppe = value;
                // The same derivation as for LehrerGruppeExport: a name such as "Schueler Innen"
                // becomes "SchuelerInnen" once the spaces are stripped.
                SchuelerGruppeExport = DatenModifizierung.MappeUmlaute(_SchuelerGruppe).Replace(" ", "");
            }
        }

        public PasswortRichtlinie PasswortRichtlinieSchueler { get; set; }
        public PasswortRichtlinie PasswortRichtlinieLehrer { get; set; }

        public string StandardpasswortSchueler { get; set; }
        public string StandardpasswortLehrer { get; set; }

        public EMailGenerierung EmailGenerierung { get; set; }

        public bool UserNameKleinbuchstaben { get; set; }

        public bool ImportiertenNutzernamenVerwenden { get; set; }
        public bool ImportierteEMailVerwenden { get; set; }
        public bool ImportierteIDVerwenden { get; set; }
        public bool ProfileFieldKlasseNutzen { get; set; }
        public bool ProfileFieldLehrerinNutzen { get; set; }

        public string ManuelleDomain { get; set; }

        public string TrennzeichenCSV { get; set; }
        public Kodierung Kodierung { get; set; }
        
        public string TrennzeichenSchuelerNamen { get; set; }
        public string TrennzeichenLehrerNamen { get; set; }
        
        public Namenskonventionen SchuelerVornamenKonvention { get; set; }
        public Namenskonventionen SchuelerNachnamenKonvention { get; set; }
        public Namenskonventionen LehrerVornamenKonvention { get; set; }
        public Namenskonventionen LehrerNachnamenKonvention { get; set; }

        /// <summary>
        /// Each entry pairs a short label and suffix with a current grade number.
        /// </summary>
        public List<(string Kurzbezeichnung, string Suffix, int aktuelleStufe)> Stufenbezeichnungen { get; set; }
        public List<(string Kurzbezeichnung, string Suffix, int aktuelleStufe)> Klassenbezeichnungen { get; set; }

        public bool StufengruppenAnlegen { get; set; }
        public bool CohortKlassenAnlegen { get; set; }

        public bool CohortSchuelerGruppeAnlegen { get; set; }
        public bool CohortLehrerGruppeAnlegen { get; set; }


        public bool PDFVorlageVerwenden { get; set; }
        public bool PDFZweiSchuelerProSeite { get; set; }

        public double PDFEtikettenRandOben { get; set; }
        public double PDFEtikettenRandUnten { get; set; }
        public double PDFEtikettenRandLinks { get; set; }
        public double PDFEtikettenRandRechts { get; set; }

        public int PDFEtikettenAnzahlHorizontal { get; set; }
        public int PDFEtikettenAnzahlVertikal { get; set; }

        /// <summary>
        /// Each entry holds one import column kind and the header words that identify it; the
        /// entries are filled by InitialisiereLeereFelder.
        /// </summary>
        public List<(ImportSpalten, List<string>)> ImportSpaltenSuchwoerter { get; set; }

        /// <summary>
        /// Derived from Kodierung on every read and not serialized, so only the enum value is
        /// stored.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Text.Encoding Encoding
        {
            get
            {
                switch (Kodierung)
                {
                    case Kodierung.ASCII:
                        return System.Text.Encoding.ASCII;

                    case Kodierung.ANSI:
                        // ANSI maps to the platform default encoding, the same value the default
                        // branch returns.
                        return System.Text.Encoding.Default;

                    case Kodierung.UTF7:
                        return System.Text.Encoding.UTF7;

                    case Kodierung.UTF8:
                        return System.Text.Encoding.UTF8;

                    case Kodierung.UTF32:
                        return System.Text.Encoding.UTF32;

                    case Kodierung.Unicode:
                        return System.Text.Encoding.Unicode;

                    // Any Kodierung value not listed above also falls back to the platform default
                    // encoding.
                    default:
                        return System.Text.Encoding.Default;
                }
          }
      }
    }




    /// <summary>
    /// One distinct value found in an import column, plus the user's choice of what it maps to.
    /// </summary>
    public class ImportDatumZuweisungsModel<T>
    { 

        /// <summary>
        /// Starts with the value included in the import, not auto-mapped, and with Zuweisung preset
        /// to StandardWert.
        /// </summary>
        public ImportDatumZuweisungsModel(string Datum, int Spalte, T StandardWert)
        { 
           ImportDatum = Datum;
           SpaltenNr = Spalte;
           Beruecksichtigen = true;
           Zuweisung = StandardWert;
           // The cast throws InvalidCastException if the generated object is not a
           // List<SelectionViewModel<T>>.
           MoeglicheZuweisungen = (List<SelectionViewModel<T>>)SelectionViewModelFueller.GeneriereSelectionViewModel(typeof(T));
           SpalteAutomatischGemappt = false;
        }

        // Importdatum (aus der Importdatei)
        public string ImportDatum { get; private set; }

        // Spalte, der der Wert entnommen wird
        public int SpaltenNr { get; private set; }

        
        //Berücksichtigung beim Import 
        public bool Beruecksichtigen { get; set; } 


        //Liste möglicher neuer Zuweisungen
        public List<SelectionViewModel<T>> MoeglicheZuweisungen { get; set; }

        //Neuer Wert dem Import-Datum zugewiesen
        public T Zuweisung {get; set;}

        //Ist die Spalte automatisch beim Erkennen der Spaltentitel gemappt
        public bool SpalteAutomatischGemappt { get; set; }
    }

    
    /// <summary>
    /// Base for imported users. Subclasses fill the name, user name and password fields and supply
    /// the cohort, profile field and PDF drawing members.
    /// </summary>
    public abstract class UserModel : ModelBase
    {
        /// <summary>
        /// The strings start as "" so that EMail's Trim call and the string joins below do not meet
        /// null. KlasseImport, KlassenSuffix and Klassenbezeichnung stay null until a subclass sets
        /// them.
        /// </summary>
        public UserModel()
        {
            NachName = "";
            VorName = "";

            NachNameImport = "";
            VorNameImport = "";

            IDImport = "";
            EMailImport = "";
            NutzerNameImport = "";

            UserName = "";
            Passwort = "";
        }

        public string NachNameImport { get; protected set; }
        public string VorNameImport { get; protected set; }

        public string IDImport { get; protected set; }
        public string EMailImport { get; protected set; }
        public string NutzerNameImport { get; protected set; }

        public string KlasseImport { get; protected set; }
        public int Einschulung { get; protected set; }
        public string KlassenSuffix { get; protected set; }

        public string Klassenbezeichnung { get; protected set; }


        public string NachName { get; protected set; }
        public string VorName { get; protected set; }

        /// <summary>
        /// First and last name joined by one space; with both empty the result is " ".
        /// </summary>
        public string AnzeigeName => VorName + " " + NachName;
        
        public string UserName { get; protected set; }
        /// <summary>
        /// The suffix is appended only when it is above 1. For example, UserName "max.muster" with
        /// suffix 2 gives "max.muster2", while suffix 1 or 0 gives "max.muster".
        /// </summary>
        public string UserNameMitSuffix => (UserNamenSuffix > 1) ? UserName + UserNamenSuffix.ToString() : UserName;

        public string Passwort { get; protected set; }

        public int UserNamenSuffix { get; set; }

        public UserLogModelEintrag UserLogEintrag { get; set; }

        /// <summary>
        /// Computed on every read from the current shared settings, so changing the settings
        /// changes all e-mails at once.
        /// </summary>
        public string EMail {
            get
            {
                // The imported address wins only when the option is on and the address holds more
                // than whitespace. Otherwise an address is built from the user name.
                if (KonfigurationViewModel.KonfigurationModel.ImportierteEMailVerwenden && EMailImport.Trim().Length > 0)
                    return EMailImport;
                else
                {
                    switch (KonfigurationViewModel.KonfigurationModel.EmailGenerierung)
                    {
                        case EMailGenerierung.SchulNrLogineo:
                            return UserNameMitSuffix + "@" + KonfigurationViewModel.KonfigurationModel.Schulnummer.ToString() + ".logineonrw-lms.de";
                        case EMailGenerierung.SchulNrNRW:
                            return UserNameMitSuffix + "@" + KonfigurationViewModel.KonfigurationModel.Schulnummer.ToString() + ".nrw.schule";
                        case EMailGenerierung.ManuelleDomain:
                            return UserNameMitSuffix + "@" + KonfigurationViewModel.KonfigurationModel.ManuelleDomain;
                        case EMailGenerierung.ManuelleSubdomain:
                            return UserNameMitSuffix + "@" + KonfigurationViewModel.KonfigurationModel.ManuelleDomain + ".nrw.schule";
                    }
                    // Reached only for an EmailGenerierung value that none of the cases above
                    // match.
                    return "";
                }
            }
        }

        public bool Fehler { get; set; }

        /// <summary>
        /// Each cause carries a fixed numeric code, which FehlerCode exposes.
        /// </summary>
        public enum FehlerArt { DatenLesen = 101, DatenAufbereiten = 201, JahrgangstufeUnbekannt = 202, UserNameLeer=203, NichtUnterscheidbar = 301, MehrdeutigImLog = 302 };

        public FehlerArt FehlerUrsache { get; set; }
        /// <summary>
        /// For example, UserNameLeer yields 203.
        /// </summary>
        public int FehlerCode => (int)FehlerUrsache;

        /// <summary>
        /// Builds one semicolon-separated row: user name with suffix, first name, last name, the
        /// optional class and teacher profile fields, password, e-mail, then one field per cohort.
        /// </summary>
        public string GetCSVDatensatz(int MaxAnzahlKohorten = 0)
        {
            string Satz = UserNameMitSuffix + ";" + VorName + ";" + NachName + ";" +
                                       (KonfigurationViewModel.KonfigurationModel.ProfileFieldKlasseNutzen ? ProfileFieldKlasse + ";" : "") +
                                       (KonfigurationViewModel.KonfigurationModel.ProfileFieldLehrerinNutzen ? ProfileFieldLehrerIn + ";" : "") +
                                       Passwort + ";" + EMail + Kohorten.Aggregate("", (s1, s2) => s1 + ";" + s2);

            // Pads with empty fields up to MaxAnzahlKohorten so all rows have equal width; this
            // relies on AnzahlKohorten matching the number of Kohorten. With 2 cohorts and a
            // maximum of 4, two extra ";" are appended; a maximum at or below the count adds
            // nothing.
            for (int i = AnzahlKohorten; i < MaxAnzahlKohorten; i++) Satz += ";";

            return Satz;
        }


        /// <summary>
        /// Draws one user on a fresh page at offset 0 with the optional template, then adds the
        /// page to the document after drawing.
        /// </summary>
        public virtual void GenerierePDFGanzeSeite(PdfDocument pdf, XImage vorlage = null)
        {
            var page = new PdfPage(pdf);
            XGraphics g = XGraphics.FromPdfPage(page);

            BeschreibePDFDokument(g, 0, vorlage);

            g.Dispose();

            pdf.AddPage(page);
        }

        /// <summary>
        /// Two users share a page. A null page means the first half: a new page is added and
        /// drawing starts at offset 0. A page passed back in gets offset 148 for the second half.
        /// The caller passes the returned page on to the next call.
        /// </summary>
        public virtual PdfPage GenerierePDFHalbeSeite(PdfDocument pdf, PdfPage seite)
        {
            int Offset = 148;

            if (seite == null)
            {
               seite = new PdfPage(pdf);
               pdf.AddPage(seite);

               Offset = 0;
            }

            XGraphics g = XGraphics.FromPdfPage(seite);

            BeschreibePDFDokument(g, Offset);

            g.Dispose();

            return seite;
        }

        /// <summary>
        /// A null page starts a new label sheet. EtikettNr selects the label slot, and the caller
        /// decides when a sheet is full and passes null again.
        /// </summary>
        public virtual PdfPage GenerierePDFEtiketten(PdfDocument pdf, PdfPage seite, int EtikettNr)
        {
            if (seite == null)
            {
                seite = new PdfPage(pdf);
                pdf.AddPage(seite);
            }

            XGraphics g = XGraphics.FromPdfPage(seite);

            BeschreibePDFEtikett(g, EtikettNr);

            g.Dispose();

            return seite;
        }


        /// <summary>
        /// Draws one row of the user list. Zeile is the row position and SeitenNr and Seitenzahl
        /// are only printed. A null page starts a new page with a header row.
        /// </summary>
        public virtual PdfPage GenerierePDFListe(PdfDocument pdf,PdfPage seite, int Zeile, int SeitenNr, int Seitenzahl)
        {
            bool Marker = false;

            // neue Seite?
            if (seite == null)
            {
                seite = new PdfPage(pdf);
                pdf.AddPage(seite);

                Marker = true;
            }

            XGraphics g = XGraphics.FromPdfPage(seite);

            // Titelzeile anzeigen, falls neue Seite
            if (Marker)
            {
                XFont UeberschriftFont = new XFont("Calibri", 14, XFontStyleEx.Bold);
                XFont KlasseFont = new XFont("Calibri", 8, XFontStyleEx.Regular);

                g.DrawString("Name", UeberschriftFont, XBrushes.Black, PtAusMM(20, 30));
                // nur wenn Schüler-Datei
                if (this is SchuelerModel )
                    g.DrawString("Klasse", UeberschriftFont, XBrushes.Black, PtAusMM(80, 30));
                    
                g.DrawString("Nutzername", UeberschriftFont, XBrushes.Black, PtAusMM(100, 30));
                g.DrawString("Passwort", UeberschriftFont, XBrushes.Black, PtAusMM(160, 30));

                // Rule under the header row, from 20 mm to 190 mm at a height of 32 mm.
                g.DrawLine(XPens.Black, PtAusMM(20, 32), PtAusMM(190, 32));

                // The page counter is placed near the bottom right, at 180 mm by 285 mm.
                g.DrawString(string.Format("Seite {0} von {1}",SeitenNr,Seitenzahl), KlasseFont, XBrushes.Black, PtAusMM(180, 285));
            }

            BeschreibePDFListe(g, Zeile);
            // The graphics object is released before returning, so a later call can open a new
            // XGraphics on the same page.
            g.Dispose();

            return seite;
        }


        /// <summary>
        /// The members below are supplied by each subclass. GetCSVDatensatz and the PDF methods
        /// above depend on them.
        /// </summary>
        public abstract void GeneriereAusgabeFelder();
        
        public abstract int SortierReihenfolge { get; }

        /// <summary>
        /// Must equal the number of entries in Kohorten, or GetCSVDatensatz pads its rows by the
        /// wrong amount.
        /// </summary>
        public abstract int AnzahlKohorten { get; }
        public abstract List<string> Kohorten { get; }

        public abstract string ProfileFieldKlasse { get; }
        public abstract string ProfileFieldLehrerIn { get; }

        public abstract string AlleBelegtenKurseAlsString { get; }

        /// <summary>
        /// Offset is the vertical shift chosen by GenerierePDFHalbeSeite, 0 or 148. Vorlage is
        /// passed only from GenerierePDFGanzeSeite.
        /// </summary>
        protected abstract void BeschreibePDFDokument(XGraphics g, int Offset, XImage Vorlage = null);
        protected abstract void BeschreibePDFEtikett(XGraphics g, int EtikettNr);
        protected abstract void BeschreibePDFListe(XGraphics g, int Zeile);

        /// <summary>
        /// Requires UserNamenSuffix to be set before the call. A suffix below 1 marks the user as
        /// not distinguishable.
        /// </summary>
        public virtual void PruefeDaten()
        {
            // An existing error is kept, so the first recorded cause is not overwritten.
            if (Fehler)
                return;

            if (UserNamenSuffix < 1)
            {
                Fehler = true;
                FehlerUrsache = FehlerArt.NichtUnterscheidbar;
            }
        }

        /// <summary>
        /// Converts millimetres to PDF points at 72 points per 25.4 mm inch. For example, 20 mm
        /// gives 20 / 25.4 × 72 ≈ 56.7 pt.
        /// </summary>
        protected XPoint PtAusMM(double x, double y)
        {
            return new XPoint(x / 25.4 * 72, y / 25.4 * 72);
        }
    }

}

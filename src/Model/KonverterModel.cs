/*
 * Holds the imported student and teacher records, the column mapping of every imported file and
 * the persisted user log, and writes the export files from them. A file's header row goes through
 * SucheSpaltenMapping, which reuses the mapping of an earlier file with matching columns or falls
 * back to configured search words. The data rows then go through LeseSchuelerDatenEin or
 * LeseLehrerDatenEin, GeneriereUserDaten fills each user's output fields, and
 * GeneriereExportDateien writes the CSV and PDF files, reporting each result through a nullable
 * flag. LeereDaten resets lists and flags for a new run while UserLog stays loaded, and
 * SpeichereUserLog writes the log back with a timestamped copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using KonverterSchILDLogineoLMS.Model.Enums;
using KonverterSchILDLogineoLMS.Print;
using KonverterSchILDLogineoLMS.ViewModel;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace KonverterSchILDLogineoLMS.Model
{
    public class KonverterModel : ModelBase
    {
        /// <summary>
        /// Starts with empty lists and loads the user log of earlier runs from UserLog.xml in the
        /// log directory; a malformed file makes Deserialize throw out of the constructor.
        /// </summary>
        public KonverterModel()
        {
            Schuelerliste = new List<SchuelerModel>();
            Lehrerliste = new List<LehrerModel>();            
            Dateiliste = new List<DateiModel>();
            
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserLogModel));
            if (File.Exists(App.LogVerzeichnis + "UserLog.xml"))
            {
                using (FileStream fs = new FileStream(App.LogVerzeichnis + "UserLog.xml", FileMode.Open))
                    UserLog = (UserLogModel)xmlSerializer.Deserialize(fs);
            }
            // Covers both a missing file and a deserialized null, so UserLog is never null after
            // construction.
            if (UserLog == null) UserLog = new UserLogModel();

            // Starts empty on every construction; it collects the entries assigned during the
            // current import, separate from the loaded log.
            UserLogNachImport = new UserLogModel();
            DoppelteUserNamen = new List<string>();
        }

        /// <summary>
        /// One entry per imported file in import order; SucheSpaltenMapping searches it from the
        /// newest entry backwards to reuse column mappings.
        /// </summary>
        public List<DateiModel> Dateiliste { get; private set; }
        public List<SchuelerModel> Schuelerliste { get; private set; }
        public List<LehrerModel> Lehrerliste { get; private set; }
        public UserLogModel UserLog { get; set; }
        public UserLogModel UserLogNachImport { get; set; }
        /// <summary>
        /// Filled by DatenPruefer with user names that occur more than once among error-free users.
        /// </summary>
        public List<string> DoppelteUserNamen { get; private set; }

        /// <summary>
        /// Each export flag is null when that output was not attempted in this run, true when the
        /// step finished and false when it threw; LeereDaten sets all of them back to null.
        /// </summary>
        public bool? SchuelerCSVFertig { get; private set; }
        public bool? LehrerCSVFertig { get; private set; }
        public bool? SchuelerPDFEinzelnFertig { get; private set; }
        public bool? SchuelerPDFDoppeltFertig { get; private set; }
        public bool? SchuelerPDFEtikettenFertig { get; private set; }
        public bool? SchuelerPDFListeFertig { get; private set; }
        public bool? LehrerPDFEinzelnFertig { get; private set; }
        public bool? LehrerPDFDoppeltFertig { get; private set; }
        public bool? LehrerPDFEtikettenFertig { get; private set; }
        public bool? LehrerPDFListeFertig { get; private set; }

        /// <summary>
        /// Splits the header by the configured CSV separator and strips double quotes, so each
        /// column starts as Unbekannt with its position as index. The returned list is also
        /// appended to Dateiliste, so every call adds one entry.
        /// </summary>
        public List<ImportDatumZuweisungsModel<ImportSpalten>> SucheSpaltenMapping(string DateiPfad, string Kopfzeile)
        {
            List<ImportDatumZuweisungsModel<ImportSpalten>> ImportSpalten = new List<ImportDatumZuweisungsModel<ImportSpalten>>();
            string[] sp = Kopfzeile.Split(new string[] { KonfigurationViewModel.KonfigurationModel.TrennzeichenCSV }, StringSplitOptions.None);
            for (int i = 0; i < sp.Length; i++)
                ImportSpalten.Add(new ImportDatumZuweisungsModel<ImportSpalten>(sp[i].Replace("\"", ""), i, Model.Enums.ImportSpalten.Unbekannt));

            // Falls back to the newest file, then searches from newest to oldest for a file that
            // contains every header name exactly (case-sensitive). Example: header "Name;Klasse"
            // matches an earlier file with "Name;Klasse;Email" but not one with only "Name"; if
            // none matches, the newest file is still used.
            DateiModel DiesesSchuljahr = Dateiliste.LastOrDefault();
            for (int j = Dateiliste.Count - 1; j >= 0; j--)
            {
                bool beinhaltetDieKopfzeileAlleSpalten = true;
                foreach (ImportDatumZuweisungsModel<ImportSpalten> spalte in ImportSpalten)
                    if (!Dateiliste[j].Spalten.Any(s => s.ImportDatum == spalte.ImportDatum)) beinhaltetDieKopfzeileAlleSpalten = false;

                if (beinhaltetDieKopfzeileAlleSpalten)
                {
                    DiesesSchuljahr = Dateiliste[j];
                    break;
                }
            }

            for (int j = 0; j < ImportSpalten.Count; j++)
            {
                if (DiesesSchuljahr != null)
                {
                    List<ImportDatumZuweisungsModel<ImportSpalten>> last = DiesesSchuljahr.Spalten;
                    for (int i = 0; i < DiesesSchuljahr.Spalten.Count; i++)
                    {
                        // Unlike the search above, this comparison ignores case, so "klasse" takes
                        // over the assignment and Beruecksichtigen flag of an earlier "Klasse".
                        if (ImportSpalten[j].ImportDatum.ToLower() == last[i].ImportDatum.ToLower())
                        {
                            ImportSpalten[j].Zuweisung = last[i].Zuweisung;
                            ImportSpalten[j].Beruecksichtigen = last[i].Beruecksichtigen;
                            break;
                        }
                    }
                }
                // Columns still Unbekannt after the lookup are matched against the configured
                // search word lists in their stored order; the first type whose list contains the
                // trimmed, lower-cased name wins.
                if (ImportSpalten[j].Zuweisung == Model.Enums.ImportSpalten.Unbekannt)
                {
                    // Set as soon as the search starts, so a column that matches no search word is
                    // still marked as automatically mapped.
                    ImportSpalten[j].SpalteAutomatischGemappt = true;
                    for (int i = 0; i < KonfigurationViewModel.KonfigurationModel.ImportSpaltenSuchwoerter.Count; i++)
                    {
                        Model.Enums.ImportSpalten suchtyp = KonfigurationViewModel.KonfigurationModel.ImportSpaltenSuchwoerter[i].Item1;
                        List<string> suchwoerter = KonfigurationViewModel.KonfigurationModel.ImportSpaltenSuchwoerter[i].Item2;

                        for (int j2 = 0; j2 < suchwoerter.Count; j2++)
                            if (ImportSpalten[j].ImportDatum.Trim().ToLower() == suchwoerter[j2].Trim().ToLower())
                            {
                                ImportSpalten[j].Zuweisung = suchtyp;
                                break;
                            }

                        if (ImportSpalten[j].Zuweisung != Model.Enums.ImportSpalten.Unbekannt)
                        {
                            break;
                        }
                    }
                }
                // No column leaves this method as Unbekannt: anything unmatched, including an
                // Unbekannt taken from an earlier file, becomes GruppeKursStufe.
                if (ImportSpalten[j].Zuweisung == Model.Enums.ImportSpalten.Unbekannt)
                {
                    ImportSpalten[j].Zuweisung = Model.Enums.ImportSpalten.GruppeKursStufe;
                }
            }

            // Recording the new mapping here lets the next imported file reuse it.
            Dateiliste.Add(new DateiModel() { DateiPfad = DateiPfad, Spalten = ImportSpalten });
            return ImportSpalten;
        }

        /// <summary>
        /// Overwrites UserLog.xml with the current UserLog and then keeps a copy whose name carries
        /// the save time to the second.
        /// </summary>
        public void SpeichereUserLog()
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserLogModel));
            // OpenOrCreate does not truncate an existing file, so deleting first stops a shorter
            // new XML from leaving old bytes at its end.
            File.Delete(App.LogVerzeichnis + "UserLog.xml");
            using (FileStream fs = new FileStream(App.LogVerzeichnis + "UserLog.xml", FileMode.OpenOrCreate))
                xmlSerializer.Serialize(fs, UserLog);

            File.Copy(App.LogVerzeichnis + "UserLog.xml", App.LogVerzeichnis + "UserLog" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml");
        }

        /// <summary>
        /// Registers a file whose mapping is already known, with the same effect as the last step
        /// of SucheSpaltenMapping but without any search.
        /// </summary>
        public void NeueDatei(string DateiPfad, List<ImportDatumZuweisungsModel<Model.Enums.ImportSpalten>> GefundeneSpalten)
        {
            Dateiliste.Add(new DateiModel() { DateiPfad = DateiPfad, Spalten = GefundeneSpalten });
        }

        /// <summary>
        /// Resets the flags to null and empties the file, student and teacher lists; UserLog and
        /// UserLogNachImport are left as they are. Only the three lists raise change notifications
        /// here.
        /// </summary>
        public void LeereDaten()
        {
            DoppelteUserNamen.Clear();
            SchuelerCSVFertig = null;
            LehrerCSVFertig = null;
            SchuelerPDFDoppeltFertig = null;
            SchuelerPDFEinzelnFertig = null;
            SchuelerPDFEtikettenFertig = null;
            SchuelerPDFListeFertig = null;
            LehrerPDFDoppeltFertig = null;
            LehrerPDFEinzelnFertig = null;
            LehrerPDFEtikettenFertig = null;
            LehrerPDFListeFertig = null;

            Dateiliste.Clear();
            PropertyHasChanged("Dateiliste");
            Schuelerliste.Clear();
            PropertyHasChanged("Schuelerliste");
            Lehrerliste.Clear();
            PropertyHasChanged("Lehrerliste");
        }

        /// <summary>
        /// The first element is the header and is skipped, so a header-only array adds nothing
        /// while an empty array throws. Lines that start with ";" or a space, or are blank, are
        /// skipped; records for which the factory returns null are dropped, and each added record
        /// raises its own notification.
        /// </summary>
        public void LeseSchuelerDatenEin(string[] Daten, List<ImportDatumZuweisungsModel<ImportSpalten>> GefundeneSpalten, bool GemischteDaten)
        {
            if (Daten.Length > 0)
            {
                for (int i = 1; i < Daten.Length; i++)
                {
                    if (Daten[i].StartsWith(";") || Daten[i].StartsWith(" ") || Daten[i].Trim().Length == 0) continue;
                    SchuelerModel neuerDatensatz = SchuelerModel.ErzeugeSchuelerModel(GefundeneSpalten, Daten[i], GemischteDaten);
                    if (neuerDatensatz != null)
                    {
                        Schuelerliste.Add(neuerDatensatz);
                        PropertyHasChanged("Schuelerliste");
                    }
                }
            }
            else
            {
                throw new Exception("Datei ist leer");
            }
        }

        /// <summary>
        /// Same row handling as LeseSchuelerDatenEin, building LehrerModel records into
        /// Lehrerliste.
        /// </summary>
        public void LeseLehrerDatenEin(string[] Daten, List<ImportDatumZuweisungsModel<ImportSpalten>> GefundeneSpalten, bool GemischteDaten)
        {
            if (Daten.Length > 0)
            {
                for (int i = 1; i < Daten.Length; i++)
                {
                    if (Daten[i].StartsWith(";") || Daten[i].StartsWith(" ") || Daten[i].Trim().Length == 0) continue;
                    LehrerModel neuerDatensatz = LehrerModel.ErzeugeLehrerModel(GefundeneSpalten, Daten[i], GemischteDaten);
                    if (neuerDatensatz != null)
                    {
                        Lehrerliste.Add(neuerDatensatz);
                        PropertyHasChanged("Lehrerliste");
                    }
                }
            }
            else
            {
                throw new Exception("Datei ist leer");
            }
        }

        /// <summary>
        /// Fills the output fields of every imported user; it has to run after the read methods and
        /// before GeneriereExportDateien.
        /// </summary>
        public void GeneriereUserDaten()
        {
            foreach (SchuelerModel s in Schuelerliste) s.GeneriereAusgabeFelder();
            foreach (LehrerModel s in Lehrerliste) s.GeneriereAusgabeFelder();
        }

        /// <summary>
        /// Writes every file into Pfad, which gets a trailing backslash if missing. Both lists are
        /// replaced by filtered, sorted copies, so users with Fehler are removed from the model for
        /// good; students are ordered by Stufenbezeichnung descending, then class, surname and
        /// first name, and teachers by surname and first name.
        /// </summary>
        public void GeneriereExportDateien(string Pfad)
        {                                                        
            if (!Pfad.EndsWith(@"\")) Pfad += @"\";
            Schuelerliste = Schuelerliste.Where(u => !u.Fehler).
                OrderByDescending(s => s.Stufenbezeichnung).
                ThenBy(s => s.Klassenbezeichnung).
                ThenBy(s => s.NachName).
                ThenBy(s => s.VorName).
                ToList();
            Lehrerliste = Lehrerliste.Where(u => !u.Fehler).
                OrderBy(s => s.NachName).
                ThenBy(s => s.VorName).
                ToList();
          
            // The background image is loaded only when the PDF template is enabled and is passed
            // only to the one-user-per-page PDFs.
            XImage HintergrundBild = KonfigurationViewModel.KonfigurationModel.PDFVorlageVerwenden ?  XImage.FromFile(App.VorlageVerzeichnis + "Vorlage.pdf"): null;

            // Each output sits in its own try block, so one failure does not stop the others; the
            // exception itself is discarded and only the flag turns false.
            if (Schuelerliste.Count > 0)
            {
                try
                {
                    // The CSV gets as many cohort columns as the student with the most cohorts,
                    // and every row is padded to that count. Example: a maximum of 3 adds
                    // ";cohort1;cohort2;cohort3" to the header.
                    var maxSchuelerKohorten = Schuelerliste.Select(s => s.AnzahlKohorten).Max();

                    // The profile field columns are included only when enabled in the
                    // configuration and sit between lastname and password.
                    var csv = "username;firstname;lastname" + (KonfigurationViewModel.KonfigurationModel.ProfileFieldKlasseNutzen ? ";profile_field_Klasse" : "") + (KonfigurationViewModel.KonfigurationModel.ProfileFieldLehrerinNutzen ? ";profile_field_Lehrer_in" : "") + ";password;email";
                    for (int i = 0; i < maxSchuelerKohorten; i++)
                        csv += ";cohort" + (i + 1);
                    csv += Environment.NewLine;

                    for (int i = 0; i < Schuelerliste.Count; i++)
                        csv += Schuelerliste[i].GetCSVDatensatz(maxSchuelerKohorten) + Environment.NewLine;

                    // Encoding.UTF8 makes File.WriteAllText write a byte order mark at the start
                    // of the file.
                    File.WriteAllText(Pfad + "Schueler.csv", csv, Encoding.UTF8);

                    SchuelerCSVFertig = true;
                    PropertyHasChanged("SchuelerCSVFertig");
                }
                catch (Exception)
                {
                    SchuelerCSVFertig = false;
                    PropertyHasChanged("SchuelerCSVFertig");
                }

                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFEinUserProSeite(Schuelerliste.ToList<UserModel>(), HintergrundBild);
                    // When the generator returns null, no file is saved but the flag is still set
                    // to true.
                    if (pdf != null) pdf.Save(Pfad + "Schueler.pdf");

                    SchuelerPDFEinzelnFertig = true;
                    PropertyHasChanged("SchuelerPDFEinzelnFertig");
                }
                catch (Exception)
                {
                    SchuelerPDFEinzelnFertig = false;
                    PropertyHasChanged("SchuelerPDFEinzelnFertig");
                }

                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFZweiUserProSeite(null, Schuelerliste.ToList<UserModel>());
                    if (pdf != null) pdf.Save(Pfad + "Schueler2ProSeite.pdf");

                    SchuelerPDFDoppeltFertig = true;
                    PropertyHasChanged("SchuelerPDFDoppeltFertig");
                }
                catch (Exception)
                {
                    SchuelerPDFDoppeltFertig = false;
                    PropertyHasChanged("SchuelerPDFDoppeltFertig");
                }
                
                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFEtiketten(null, Schuelerliste.ToList<UserModel>());
                    if (pdf != null) pdf.Save(Pfad + "SchuelerEtiketten.pdf");

                    SchuelerPDFEtikettenFertig = true;
                    PropertyHasChanged("SchuelerPDFEtikettenFertig");
                }
                catch (Exception)
                {
                    SchuelerPDFEtikettenFertig = false;
                    PropertyHasChanged("SchuelerPDFEtikettenFertig");
                }

                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFListe(null, Schuelerliste.ToList<UserModel>());
                    if (pdf != null) pdf.Save(Pfad + "SchuelerListe.pdf");

                    SchuelerPDFListeFertig = true;
                    PropertyHasChanged("SchuelerPDFListeFertig");
                }
                catch (Exception)
                {
                    SchuelerPDFListeFertig = false;
                    PropertyHasChanged("SchuelerPDFListeFertig");
                }
            }

            // Teachers go through the same CSV and four PDF steps, with their own cohort maximum
            // and their own flags and file names.
            if (Lehrerliste.Count > 0)
            {
                try
                {
                    var maxLehrerKohorten = Lehrerliste.Select(s => s.AnzahlKohorten).Max();

                    var csv = "username;firstname;lastname" + (KonfigurationViewModel.KonfigurationModel.ProfileFieldKlasseNutzen ? ";profile_field_Klasse" : "") + (KonfigurationViewModel.KonfigurationModel.ProfileFieldLehrerinNutzen ? ";profile_field_Lehrer_in" : "") + ";password;email";
                    for (int i = 0; i < maxLehrerKohorten; i++)
                        csv += ";cohort" + (i + 1);
                    csv += Environment.NewLine;

                    for (int i = 0; i < Lehrerliste.Count; i++)
                        csv += Lehrerliste[i].GetCSVDatensatz(maxLehrerKohorten) + Environment.NewLine;

                    File.WriteAllText(Pfad + "Lehrer.csv", csv, Encoding.UTF8);

                    LehrerCSVFertig = true;
                    PropertyHasChanged("LehrerCSVFertig");
                }
                catch (Exception)
                {
                    LehrerCSVFertig = false;
                    PropertyHasChanged("LehrerCSVFertig");
                }

                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFEinUserProSeite(Lehrerliste.ToList<UserModel>(), HintergrundBild);
                    if (pdf != null) pdf.Save(Pfad + "Lehrer.pdf");

                    LehrerPDFEinzelnFertig = true;
                    PropertyHasChanged("LehrerPDFEinzelnFertig");
                }
                catch (Exception)
                {
                    LehrerPDFEinzelnFertig = false;
                    PropertyHasChanged("LehrerPDFEinzelnFertig");
                }

                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFZweiUserProSeite(null, Lehrerliste.ToList<UserModel>());
                    if (pdf != null) pdf.Save(Pfad + "Lehrer2ProSeite.pdf");

                    LehrerPDFDoppeltFertig = true;
                    PropertyHasChanged("LehrerPDFDoppeltFertig");
                }
                catch (Exception)
                {
                    LehrerPDFDoppeltFertig = false;
                    PropertyHasChanged("LehrerPDFDoppeltFertig");
                }
                
                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFEtiketten(null, Lehrerliste.ToList<UserModel>());
                    if (pdf != null) pdf.Save(Pfad + "LehrerEtiketten.pdf");

                    LehrerPDFEtikettenFertig = true;
                    PropertyHasChanged("LehrerPDFEtikettenFertig");
                }
                catch (Exception)
                {
                    LehrerPDFEtikettenFertig = false;
                    PropertyHasChanged("LehrerPDFEtikettenFertig");
                }

                try
                {
                    PdfDocument pdf = PDFGenerator.GenerierePDFListe(null, Lehrerliste.ToList<UserModel>());
                    if (pdf != null) pdf.Save(Pfad + "LehrerListe.pdf");

                    LehrerPDFListeFertig = true;
                    PropertyHasChanged("LehrerPDFListeFertig");
                }
                catch (Exception)
                {
                    LehrerPDFListeFertig = false;
                    PropertyHasChanged("LehrerPDFListeFertig");
                }
            }
        }
    }
}

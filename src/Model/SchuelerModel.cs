/*
 * Builds a student record from one CSV line and turns it into account data and printouts.
 * ErzeugeSchuelerModel fills the imported fields and course lists, and with mixed data it drops
 * teacher rows. GeneriereAusgabeFelder has to run next: it derives the user name, enrolment year,
 * class and level designations and password, and prefixes the class-wide and level-wide course
 * lists in place. Kohorten, AnzahlKohorten and the PDF methods read these derived values, and
 * every step reads the static KonfigurationViewModel.KonfigurationModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using KonverterSchILDLogineoLMS.Model.Enums;
using QRCoder;
using PdfSharp.Drawing;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.Model
{
    public class SchuelerModel : UserModel
    {
        /// <summary>
        /// The course lists start empty so ErzeugeSchuelerModel can add to them and the cohort
        /// properties can read them when no course column exists.
        /// </summary>
        public SchuelerModel()
        {
            BelegteKurseImportKlassenweit = new List<string>();
            BelegteKurseImportStufenweit = new List<string>();
            BelegteKurseImportSchulweit = new List<string>();
        }

        /// <summary>
        /// Statische Methode zur initialisierung eines SchuelerModels
        /// </summary>
        /// <param name="GefundeneSpalten">Spaltendefinition des Eingangsdokumentes</param>
        /// <param name="CsvDatensatz">Datensatz zum erfassen</param>
        /// <returns></returns>
        public static SchuelerModel ErzeugeSchuelerModel(List<ImportDatumZuweisungsModel<ImportSpalten>> GefundeneSpalten, string CsvDatensatz, bool GemischteDaten)
        {
            // StringSplitOptions.None keeps empty fields, so column numbers still match CSV
            // positions when a cell is blank. Example: "Anna;;7b" split on ";" gives three fields,
            // the second one empty.
            string[] csvData = CsvDatensatz.Split(new string[] { KonfigurationViewModel.KonfigurationModel.TrennzeichenCSV }, StringSplitOptions.None);

            // Set when the Klasse value equals the configured teacher group, ignoring case, or
            // when the LehrerIn value is "1". With |= it stays set once any column matches.
            bool Fremddatensatz = false;

            SchuelerModel so = new SchuelerModel();

            //Werte auslesen
            foreach (ImportDatumZuweisungsModel<ImportSpalten> imp in GefundeneSpalten)
            {
                if (imp.Beruecksichtigen)
                {
                    // A column beyond the end of a short line is skipped and leaves its field
                    // untouched.
                    if (imp.SpaltenNr < csvData.Length)
                    {
                        switch (imp.Zuweisung)
                        {
                            case ImportSpalten.Vorname:
                                so.VorNameImport = csvData[imp.SpaltenNr].Trim();
                                break;
                            case ImportSpalten.Nachname:
                                so.NachNameImport = csvData[imp.SpaltenNr].Trim();
                                break;
                            case ImportSpalten.EMail:
                                so.EMailImport = csvData[imp.SpaltenNr].Trim();
                                break;
                            case ImportSpalten.Klasse:
                                //Prüfen, ob es sich um einen Datensatz eines Schülers oder eines Lehrers handelt
                                Fremddatensatz |= csvData[imp.SpaltenNr].Trim().ToLower() == KonfigurationViewModel.KonfigurationModel.LehrerGruppe.ToLower();
                                so.KlasseImport = csvData[imp.SpaltenNr].Trim();
                                break;
                            case ImportSpalten.LehrerIn:
                                Fremddatensatz |= csvData[imp.SpaltenNr].Trim().ToLower() == "1";
                                break;
                            case ImportSpalten.GruppeKursKlasse:
                                // Blank cells are ignored; other values lose every space, so "M LK
                                // 1" becomes "MLK1". Several columns with the same assignment each
                                // add one course.
                                if (csvData[imp.SpaltenNr].Trim().Length > 0)
                                    so.BelegteKurseImportKlassenweit.Add(csvData[imp.SpaltenNr].Replace(" ", "").Trim());
                                break;
                            case ImportSpalten.GruppeKursStufe:
                                if (csvData[imp.SpaltenNr].Trim().Length > 0)
                                    so.BelegteKurseImportStufenweit.Add(csvData[imp.SpaltenNr].Replace(" ", "").Trim());
                                break;
                            case ImportSpalten.GruppeKursSchule:
                                if (csvData[imp.SpaltenNr].Trim().Length > 0)
                                    so.BelegteKurseImportSchulweit.Add(csvData[imp.SpaltenNr].Replace(" ", "").Trim());
                                break;
                            case ImportSpalten.ID:
                                so.IDImport = csvData[imp.SpaltenNr].Trim();
                                break;
                            case ImportSpalten.NutzerName:
                                so.NutzerNameImport = csvData[imp.SpaltenNr].Trim();
                                break;
                        }
                    }
                }
            }

            //Prüfen, ob wichtige Datensätze erfasst wurden
            if ((so.VorNameImport == "" && so.NachNameImport == "") || so.KlasseImport == "")
            {
                // The record is still returned, but flagged, and GeneriereAusgabeFelder later
                // skips it.
                so.Fehler = true;
                so.FehlerUrsache = FehlerArt.DatenLesen;
            }

            // Without mixed data every row is returned, teacher rows included; with mixed data a
            // teacher row yields null, so callers must handle a null result.
            if (!GemischteDaten || (GemischteDaten && !Fremddatensatz))
                return so;
            else
                return null;
            
        }

        #region Implementierung Funktionen / Eigenschaften für Schülermodell

        /// <summary>
        /// Belegte Kurse für den Schüler, wie in der Quelldatei angegeben - Klassenweit
        /// </summary>
        public List<string> BelegteKurseImportKlassenweit { get; private set; }

        /// <summary>
        /// Belegte Kurse für den Schüler, wie in der Quelldatei angegeben - Stufenweit
        /// </summary>
        public List<string> BelegteKurseImportStufenweit { get; private set; }

        /// <summary>
        /// Belegte Kurse für den Schüler, wie in der Quelldatei angegeben - Schulweit
        /// </summary>
        public List<string> BelegteKurseImportSchulweit { get; private set; }

        /// <summary>
        /// Bezeichnung der Jahrgangsstufe
        /// </summary>
        public string Stufenbezeichnung { get; private set; }

        /// <summary>
        /// Nummer der Jahrgangsstufe
        /// </summary>
        public string StufenName { get; private set; }

        /// <summary>
        /// Flag, ob in das Stufensystem Gewechselt wird und die Daten gelöscht werden müssen
        /// </summary>
        public bool WechselInStufensystem { get; set; }

        /// <summary>
        /// Flag, ob eine Jahrgangsstufe gewechselt wird
        /// </summary>
        public bool Stufenwechsel { get; set; }

        /// <summary>
        /// Flag, ob eine Klasse gewechselt wird
        /// </summary>
        public bool Klassenwechsel { get; set; }

        /// <summary>
        /// Rang der Sortierreihenfolge
        /// </summary>
        public override int SortierReihenfolge
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Berechnet die Anzahl der erwarteten Cohorten
        /// </summary>
        public override int AnzahlKohorten
        {
            get
            {
                int zaehler = 0;
                if (KonfigurationViewModel.KonfigurationModel.CohortSchuelerGruppeAnlegen) zaehler++;
                if (KonfigurationViewModel.KonfigurationModel.CohortKlassenAnlegen) zaehler++;
                // Must stay in step with Kohorten: the same three conditions plus the sizes of the
                // three course lists. The level cohort is left out when it equals the class
                // designation, as for a class without suffix where both are "E21".
                if (KonfigurationViewModel.KonfigurationModel.StufengruppenAnlegen && Stufenbezeichnung != Klassenbezeichnung) zaehler++;

                return zaehler 
                    + BelegteKurseImportKlassenweit.Count() 
                    + BelegteKurseImportStufenweit.Count() 
                    + BelegteKurseImportSchulweit.Count();
            }
        }

        /// <summary>
        /// Liste mit Cohorten
        /// </summary>
        public override List<string> Kohorten
        {
            get
            {
                // The order is student group, class, level, then class-wide, level-wide and
                // school-wide courses. The designations and course prefixes come from
                // GeneriereAusgabeFelder, which has to run first.
                List<string> result = new List<string>();
                if (KonfigurationViewModel.KonfigurationModel.CohortSchuelerGruppeAnlegen)
                    result.Add(KonfigurationViewModel.KonfigurationModel.SchuelerGruppe);
                if (KonfigurationViewModel.KonfigurationModel.CohortKlassenAnlegen)
                    result.Add(Klassenbezeichnung);
                if (KonfigurationViewModel.KonfigurationModel.StufengruppenAnlegen && Stufenbezeichnung != Klassenbezeichnung)
                    result.Add(Stufenbezeichnung);
                result.AddRange(BelegteKurseImportKlassenweit);
                result.AddRange(BelegteKurseImportStufenweit);
                result.AddRange(BelegteKurseImportSchulweit);
                return result;
            }
        }

        /// <summary>
        /// Alle Belegten Cohortennamen als String, um KlassenwechselEintragen zu setzen
        /// </summary>
        public override string AlleBelegtenKurseAlsString
        {
            get
            {
                // Each list is joined with single spaces and the three results are joined with a
                // space each; Trim strips the ends when an outer list is empty. Example:
                // ["E21b_M"], ["E21_Sp"], ["AG"] gives "E21b_M E21_Sp AG".
                return (BelegteKurseImportKlassenweit.Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? " " : "") + s2)
                    + " " + BelegteKurseImportStufenweit.Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? " " : "") + s2)
                    + " " + BelegteKurseImportSchulweit.Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? " " : "") + s2)).Trim();
            }
        }

        public override string ProfileFieldKlasse
        {
            get
            {
                return Klassenbezeichnung;
            }
        }

        public override string ProfileFieldLehrerIn
        {
            get
            {
                return "0";
            }
        }

        #endregion


        #region Usercontexterzeugung
        /// <summary>
        /// Erzeugt Netze-Cohorten, Nutzernamen etc
        /// </summary>
        public override void GeneriereAusgabeFelder()
        {
            //Im Fehlerfall nicht berücksichtigen
            if (Fehler)
                return;

            // An exception in any step below becomes the DatenAufbereiten error and does not
            // propagate, for example a digit run too long for int.Parse or a failure while reading
            // the password word list.
            try
            {
                KonfigurationModel konfig = KonfigurationViewModel.KonfigurationModel;
                VorName = VorNameImport;
                NachName = NachNameImport;

                string VornamenAnzeige = DatenModifizierung.MappeUmlaute(VorNameImport.Trim());
                VornamenAnzeige = DatenModifizierung.WendeNamensKonventionAn(VornamenAnzeige, konfig.SchuelerVornamenKonvention, this);
                string NachnamenAnzeige = DatenModifizierung.MappeUmlaute(NachNameImport.Trim());
                NachnamenAnzeige = DatenModifizierung.WendeNamensKonventionAn(NachnamenAnzeige, konfig.SchuelerNachnamenKonvention, this);
                // An imported user name is used only when the option is on and the value is not
                // blank; it is taken unchanged and the suffix is set to 1. Otherwise the display
                // parts are joined with the configured separator. Lowercasing below applies to
                // both cases.
                if (konfig.ImportiertenNutzernamenVerwenden && NutzerNameImport != null && NutzerNameImport.Trim().Length > 0)
                {
                    UserName = NutzerNameImport;
                    UserNamenSuffix = 1;
                }
                else
                {
                    UserName = VornamenAnzeige + konfig.TrennzeichenSchuelerNamen + NachnamenAnzeige;
                }

                if (konfig.UserNameKleinbuchstaben) UserName = UserName.ToLower();

                //Jahrgänge bestimmen
                int AktJahr = DateTime.Now.Year;
                // Years are counted by the calendar year in which the school year starts, and
                // months up to July belong to the previous year. Example: March 2024 gives AktJahr
                // 2023, and September 2024 gives 2024.
                if (DateTime.Now.Month <= 7) AktJahr--; //Falls das Jahr noch nicht gewechselt ist
                                

                if (KlasseImport != null && KlasseImport.Length > 0)
                {
                    int Jahrgangsstufe = 0;

                    //Nach Bezeichnungen suchen
                    foreach(var s in konfig.Stufenbezeichnungen)
                    {
                        // The whole class string is compared, ignoring case. The loop does not
                        // stop at a match, so the last matching entry wins, and a match with
                        // aktuelleStufe 0 lets the next lookup run. A level entry sets only
                        // StufenName, while a class entry also sets KlassenSuffix.
                        if (s.Kurzbezeichnung.ToUpper() == KlasseImport.ToUpper())
                        {
                            Jahrgangsstufe = s.aktuelleStufe;
                            StufenName = s.Suffix;
                        }
                    }

                    if(Jahrgangsstufe == 0)
                    {
                        foreach (var k in konfig.Klassenbezeichnungen)
                        {
                            if (k.Kurzbezeichnung.ToUpper() == KlasseImport.ToUpper())
                            {
                                Jahrgangsstufe = k.aktuelleStufe;
                                KlassenSuffix = k.Suffix;
                                StufenName = k.Suffix;
                            }
                        }
                    }

                    if(Jahrgangsstufe == 0)
                    {
                        // In this fallback the leading digits give the level and the rest gives
                        // the suffix. Examples: "7b" gives 7 and "b"; "10 a" gives 10 and "a" once
                        // spaces are removed; "12" gives 12 with no suffix. "EF" starts with a
                        // non-digit, so stufe stays empty and no level is found.
                        char[] KlasseCharArray = KlasseImport.ToCharArray();
                        string stufe = "";
                        string suffix = "";
                        for(int i = 0; i < KlasseCharArray.Length; i++)
                        {
                            if (!Char.IsDigit(KlasseCharArray[i]))
                            {
                                stufe = KlasseImport.Substring(0, i);
                                suffix = KlasseImport.Substring(i);
                                break;
                            }
                            else if (i == KlasseCharArray.Length - 1)
                            {
                                stufe = KlasseImport;
                            }
                        }

                        if(stufe.Length > 0)
                        {
                            Jahrgangsstufe = int.Parse(stufe);
                            KlassenSuffix = suffix.Replace(" ", "");
                            StufenName = stufe;
                        }
                    }
                    

                    // Computes the year in which the student was in the configured entry level.
                    // Example: AktJahr 2023, level 7 and Einstiegsstufe 5 give 2023 - 7 + 5 =
                    // 2021. When no level was found, Einschulung is not changed.
                    if(Jahrgangsstufe != 0)
                        Einschulung = AktJahr - Jahrgangsstufe + konfig.Einstiegsstufe;
                }

                //Klassenbezeichnung erstellen
                Klassenbezeichnung = "E" + (Einschulung - 2000).ToString("00") + KlassenSuffix;
                // Example: Einschulung 2021 with suffix "b" gives class "E21b" and level "E21".
                // The format "00" pads 2000 to 2009 to "E00" to "E09".
                Stufenbezeichnung = "E" + (Einschulung - 2000).ToString("00");

                //Kurskohorten Klassenweit umrechnen
                for (int i = 0; i < BelegteKurseImportKlassenweit.Count; i++)
                {
                    // The list is rewritten in place, so "Mathe" becomes "E21b_Mathe" and another
                    // run of this method would prefix it again. Level-wide courses get the level
                    // prefix, such as "E21_Mathe", and school-wide courses keep their names.
                    BelegteKurseImportKlassenweit[i] = Klassenbezeichnung + "_" + BelegteKurseImportKlassenweit[i];
                }

                //Kurskohorten Stufenweit umrechnen
                for (int i = 0; i < BelegteKurseImportStufenweit.Count; i++)
                {
                    BelegteKurseImportStufenweit[i] = Stufenbezeichnung + "_" + BelegteKurseImportStufenweit[i];
                }

                //Passwort generieren
                Passwort = PasswortGenerator.ZufaelligesPasswort(PasswortGenerator.UserTyp.Schueler);

                //Prüfen ob alle Daten vorhanden sind
                if (Einschulung < 2000)
                {
                    // An enrolment year below 2000 counts as an unknown level. This check wins
                    // over the empty user name check, so only one cause is recorded.
                    Fehler = true;
                    FehlerUrsache = FehlerArt.JahrgangstufeUnbekannt;
                }
                else if (UserName.Trim().Length == 0)
                {
                    Fehler = true;
                    FehlerUrsache = FehlerArt.UserNameLeer;
                }
            }
            catch (Exception)
            {
                Fehler = true;
                FehlerUrsache = FehlerArt.DatenAufbereiten;
            }
        }
        #endregion

        #region PDF Funktionen

        /// <summary>
        /// Beschreibt das PDF Dokument mit den Daten des Users (ganze Seite)
        /// </summary>
        /// <param name="g">Grafikobjekt der PDF Seite</param>
        /// <param name="Offset">Vertikaler Versatz in mm</param>
        /// <param name="Vorlage">Optionales Hintergrundbild</param>
        protected override void BeschreibePDFDokument(XGraphics g, int Offset, XImage Vorlage = null)
        {
            //Y-Start für Zeile
            int YStart = 65 + Offset;

            //Schriftdefinitionen
            int Zeilenabstand = 6;
            // Rows sit at YStart plus multiples of the 6 mm spacing: name at 0, class at 2,
            // address at 5, user name at 7 and password at 8.
            XFont Standard = new XFont("Calibri", 14);
            XFont Fett = new XFont("Calibri", 14, XFontStyleEx.Bold);
            XFont Italic = new XFont("Calibri", 14, XFontStyleEx.Italic);

            //Titelbild
            if (Vorlage == null)
                g.DrawImage(XImage.FromFile(App.AppVerzeichnis + @"Bilder\Logineo_logo_1.png"), new XRect(PtAusMM(3, 3 + Offset), PtAusMM(96, 31 + Offset)));
            else
                g.DrawImage(Vorlage, new XRect(PtAusMM(0, 0), PtAusMM(210, 297)));

            //Texte
            g.DrawString("Zugangsdaten für:", Standard, XBrushes.Black, PtAusMM(25, YStart));
            g.DrawString(VorName + " " + NachName, Fett, XBrushes.Black, PtAusMM(64, YStart));
            g.DrawString("Klasse:", Standard, XBrushes.Black, PtAusMM(25, YStart + 2 * Zeilenabstand));
            // The class as imported is printed here, not the derived designation.
            g.DrawString(KlasseImport ?? "", Standard, XBrushes.Black, PtAusMM(64, YStart + 2 * Zeilenabstand));
            g.DrawString("Internetadresse:", Standard, XBrushes.Black, PtAusMM(25, YStart + 5 * Zeilenabstand));
            g.DrawString(string.Format("https://{0}.logineonrw-lms.de", KonfigurationViewModel.KonfigurationModel.Schulnummer), Italic, XBrushes.Black, PtAusMM(64, YStart + 5 * Zeilenabstand));
            g.DrawString("Nutzername:", Standard, XBrushes.Black, PtAusMM(25, YStart + 7 * Zeilenabstand));
            g.DrawString(UserNameMitSuffix ?? "", Standard, XBrushes.Black, PtAusMM(64, YStart + 7 * Zeilenabstand));
            g.DrawString("Passwort:", Standard, XBrushes.Black, PtAusMM(25, YStart + 8 * Zeilenabstand));
            g.DrawString(Passwort ?? "", Standard, XBrushes.Black, PtAusMM(64, YStart + 8 * Zeilenabstand));

            // The QR code encodes the same school address as the text line, built from
            // Schulnummer, with error correction level H and 5 pixels per module. The bitmap is
            // converted to bytes and disposed before PdfSharp loads the bytes from a stream.
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(string.Format("https://{0}.logineonrw-lms.de", KonfigurationViewModel.KonfigurationModel.Schulnummer), QRCodeGenerator.ECCLevel.H);
            QRCode qrCode = new QRCode(qrCodeData);
            System.Drawing.Bitmap qrCodeImage = qrCode.GetGraphic(5);
            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            byte[] xByte = (byte[])converter.ConvertTo(qrCodeImage, typeof(byte[]));
            qrCodeImage.Dispose();

            // Drawn as a 55 by 55 mm square from x 135 to 190, level with the first text row.
            g.DrawImage(XImage.FromStream(new MemoryStream(xByte)), new XRect(PtAusMM(135, YStart), PtAusMM(190, YStart + 55)));
        }

        /// <summary>
        /// Zeichnet einen einzigen Block für ein Etikett
        /// </summary>
        protected override void BeschreibePDFEtikett(XGraphics g, int EtikettNr)
        {
            //Bestimmmung Blockgröße
            double Blockbreite = (210 - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandRechts - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandLinks) / KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal;
            // The A4 area of 210 by 297 mm minus the margins is divided into a grid. Example:
            // margins of 5 left and right, 8 top and 9 bottom with 2 by 7 labels give blocks of
            // 100 by 40 mm.
            double BlockHoehe = (297 - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandOben - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandUnten) / KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlVertikal;

            // Slots are counted row by row from 0: the integer quotient by the column count gives
            // the row and the remainder gives the column. Example, with the grid above: label 5
            // lies in row 2, column 1, at y = 2 * 40 + 8 = 88 and x = 100 + 5 = 105.
            double YStart = (EtikettNr / KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal) * BlockHoehe + KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandOben;
            double XStart = (EtikettNr % KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal) * Blockbreite + KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandLinks;

            //Titelbild
            XImage Titelbild = XImage.FromFile(App.AppVerzeichnis + @"Bilder\Logineo_logo_2.png");
            double Seitenverhaeltnis = 1.0 * Titelbild.PixelHeight / Titelbild.PixelWidth;
            // The logo is inset 3 mm and fills the block height minus 6 mm, and its width follows
            // the pixel aspect ratio, so it keeps its shape. Example: a logo twice as high as wide
            // in a 40 mm block is 34 mm high and 17 mm wide.
            g.DrawImage(Titelbild, new XRect(PtAusMM(XStart + 3, YStart + 3), PtAusMM(XStart + 3 + (BlockHoehe - 6)/Seitenverhaeltnis, YStart + BlockHoehe - 3)));

            //Texte
            double YZeilenAbstand = BlockHoehe / 7;
            // Text begins after the logo width, which here is computed from the full block height,
            // plus a twentieth of the block width.
            double XrandText = XStart + BlockHoehe / Seitenverhaeltnis + Blockbreite / 20;
            // The spacing in mm is divided by 25.4 and multiplied by 72, and 55 percent of that is
            // the font size. Example: a 40 mm block has 40 / 7 ≈ 5.71 mm spacing, which gives
            // about 8.9.
            double SchriftGroesse = (YZeilenAbstand / 25.4) * 72 * 0.55; //Pixel 
            XFont Standard = new XFont("Calibri", SchriftGroesse);
            XFont StandardFett = new XFont("Calibri", SchriftGroesse, XFontStyleEx.Bold);
            XFont ItalicKlein = new XFont("Calibri", SchriftGroesse * 0.8, XFontStyleEx.Italic);

            double PasswortWortLaenge;
            // The label "Passwort:" is measured with a GDI font of the same size, the width is
            // multiplied by 0.22, and 1 is added; every value starts this far right of the label
            // column, so the values line up. The measuring font is disposed right away.
            using (System.Drawing.Font MessSchrift = new System.Drawing.Font("Calibri", Convert.ToSingle(SchriftGroesse)))
                PasswortWortLaenge = System.Windows.Forms.TextRenderer.MeasureText(
                    "Passwort:", MessSchrift).Width * 0.22 + 1;

            // Rows in units of YZeilenAbstand: name 1, user 2, class 3, password 4, address 5.5.
            // The calls below do not follow the row order.
            g.DrawString("Name:", Standard, XBrushes.Black, PtAusMM(XrandText, YStart + YZeilenAbstand));
            g.DrawString(VorName + " " + NachName, StandardFett, XBrushes.Black, PtAusMM(XrandText + PasswortWortLaenge, YStart + YZeilenAbstand));
            g.DrawString("Klasse:", Standard, XBrushes.Black, PtAusMM(XrandText, YStart + 3 * YZeilenAbstand));
            g.DrawString(KlasseImport ?? "", Standard, XBrushes.Black, PtAusMM(XrandText + PasswortWortLaenge, YStart + 3 * YZeilenAbstand));

            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(string.Format("https://{0}.logineonrw-lms.de", KonfigurationViewModel.KonfigurationModel.Schulnummer), QRCodeGenerator.ECCLevel.H);
            QRCode qrCode = new QRCode(qrCodeData);
            System.Drawing.Bitmap qrCodeImage = qrCode.GetGraphic(5);
            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            byte[] xByte = (byte[])converter.ConvertTo(qrCodeImage, typeof(byte[]));
            qrCodeImage.Dispose();

            // The QR code fills a square of half the block height in the bottom-right corner,
            // inset 3 mm from the right and bottom edges.
            g.DrawImage(XImage.FromStream(new MemoryStream(xByte)), new XRect(PtAusMM(XStart + Blockbreite - BlockHoehe / 2 - 3, YStart + BlockHoehe / 2 - 3), PtAusMM(XStart + Blockbreite - 3, YStart + BlockHoehe - 3)));

            g.DrawString(string.Format("https://{0}.logineonrw-lms.de", KonfigurationViewModel.KonfigurationModel.Schulnummer), ItalicKlein, XBrushes.Black, PtAusMM(XrandText, YStart + 5.5 * YZeilenAbstand));
            g.DrawString("Nutzer:", Standard, XBrushes.Black, PtAusMM(XrandText, YStart + 2 * YZeilenAbstand));
            g.DrawString(UserNameMitSuffix ?? "", Standard, XBrushes.Black, PtAusMM(XrandText + PasswortWortLaenge, YStart + 2 * YZeilenAbstand));
            g.DrawString("Passwort:", Standard, XBrushes.Black, PtAusMM(XrandText, YStart + 4 * YZeilenAbstand));
            g.DrawString(Passwort ?? "", Standard, XBrushes.Black, PtAusMM(XrandText + PasswortWortLaenge, YStart + 4 * YZeilenAbstand));

        }

        /// <summary>
        /// Beschreibt das PDF Dokument mit den Daten der Liste
        /// </summary>
        /// <param name="g">Grafikobjekt der PDF Seite</param>
        /// <param name="Zeile">Zeile in der Liste</param>
        protected override void BeschreibePDFListe(XGraphics g, int Zeile)
        {
            //Y-Start für Zeile
            int YStart = 40;
            // Row Zeile sits at 40 mm plus 6 mm per row; with 40 rows per page the last row is at
            // 40 + 39 * 6 = 274 mm.
            int deltaY = 6;

            //Definitionen für die Schriften
            XFont Schrift = new XFont("Calibri", 11);

            //Zeile
            g.DrawString(NachName + ", " + VorName, Schrift, XBrushes.Black, PtAusMM(20, YStart + Zeile * deltaY));
            // Name, last name first, starts at 20 mm; the class as imported, the user name with
            // suffix and the password follow at 80, 100 and 160 mm.
            g.DrawString(KlasseImport ?? "", Schrift, XBrushes.Black, PtAusMM(80, YStart + Zeile * deltaY));
            g.DrawString(UserNameMitSuffix ?? "", Schrift, XBrushes.Black, PtAusMM(100, YStart + Zeile * deltaY));
            g.DrawString(Passwort ?? "", Schrift, XBrushes.Black, PtAusMM(160, YStart + Zeile * deltaY));
        }

        #endregion
    }
}

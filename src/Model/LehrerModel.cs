/*
 * Builds a teacher record from one CSV line and prepares what is printed for it.
 * ErzeugeLehrerModel fills the imported fields from the columns the user assigned;
 * GeneriereAusgabeFelder then derives display names, user name, an E-prefixed year label and a
 * random password; the three drawing methods put those values onto a PDF page as a letter, a grid
 * label or a list row. All settings come from the shared static
 * KonfigurationViewModel.KonfigurationModel. Data problems are reported through Fehler and
 * FehlerUrsache, and GeneriereAusgabeFelder does nothing once Fehler is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KonverterSchILDLogineoLMS.Model.Enums;
using KonverterSchILDLogineoLMS.Model.Utilities;
using KonverterSchILDLogineoLMS.ViewModel;
using PdfSharp.Drawing;

namespace KonverterSchILDLogineoLMS.Model
{
    public class LehrerModel : UserModel
    {
        /// <summary>
        /// Returns the model, or null when GemischteDaten is set and no column marks the row as a
        /// teacher; without GemischteDaten every row becomes a teacher. Columns not to be used, or
        /// beyond the end of this line, are skipped, so short lines leave fields unset.
        /// </summary>
        public static LehrerModel ErzeugeLehrerModel(List<ImportDatumZuweisungsModel<ImportSpalten>> GefundeneSpalten,
                                                     string CsvDatensatz, bool GemischteDaten)
        {
           
            // StringSplitOptions.None keeps empty fields so column numbers stay aligned:
            // "Muster;;Max" split on ";" has Max at index 2, not 1.
            var csvData = CsvDatensatz.Split(new string[] {KonfigurationViewModel.KonfigurationModel.TrennzeichenCSV}, StringSplitOptions.None);

            var istLehrer = false;
            
            var lehrerModel = new LehrerModel();
            lehrerModel.LehrerKohorten = new List<string>();
            
            foreach (var imp in GefundeneSpalten)
            {
                if (imp.Beruecksichtigen && imp.SpaltenNr < csvData.Length)
                {
                    switch (imp.Zuweisung)
                    {
                        case ImportSpalten.Vorname:
                            lehrerModel.VorNameImport = csvData[imp.SpaltenNr].Trim();
                            break;
                        case ImportSpalten.Nachname:
                            lehrerModel.NachNameImport = csvData[imp.SpaltenNr].Trim();
                            break;
                        case ImportSpalten.EMail:
                            lehrerModel.EMailImport = csvData[imp.SpaltenNr].Trim();
                            break;
                        case ImportSpalten.Klasse:
                            // |= lets either the Klasse or the LehrerIn column mark a teacher
                            // without a later column clearing it; case is ignored, so "LEHRER"
                            // matches a group named "Lehrer".
                            istLehrer |= csvData[imp.SpaltenNr].Trim().ToLower() == KonfigurationViewModel.KonfigurationModel.LehrerGruppe.ToLower();
                            lehrerModel.KlasseImport = csvData[imp.SpaltenNr].Trim();
                            break;
                        case ImportSpalten.LehrerIn:
                            istLehrer |= csvData[imp.SpaltenNr].Trim().ToLower() == "1";
                            break;
                        case ImportSpalten.ID:
                            lehrerModel.IDImport = csvData[imp.SpaltenNr].Trim();
                            break;
                        case ImportSpalten.NutzerName:
                            lehrerModel.NutzerNameImport = csvData[imp.SpaltenNr].Trim();
                            break;
                        case ImportSpalten.GruppeKursKlasse:
                        case ImportSpalten.GruppeKursStufe:
                        case ImportSpalten.GruppeKursSchule:
                            // All three grouping columns feed the same cohort list; empty cells
                            // are dropped so they never become blank cohorts.
                            if (csvData[imp.SpaltenNr].Trim().Length > 0)
                                lehrerModel.LehrerKohorten.Add(csvData[imp.SpaltenNr].Trim());
                            break;
                    }
                }
            }

            // A row with both names empty is still returned but flagged, so GeneriereAusgabeFelder
            // skips it.
            if (lehrerModel.VorNameImport == "" && lehrerModel.NachNameImport == "")
            {
                lehrerModel.Fehler = true;
                lehrerModel.FehlerUrsache = FehlerArt.DatenLesen;
            }
            if (!GemischteDaten) return lehrerModel;
            else if (GemischteDaten & istLehrer) return lehrerModel;
            else return null;
        }

        public override int SortierReihenfolge => 1;

        public List<string> LehrerKohorten { get; private set; }

        public override string AlleBelegtenKurseAlsString
        {
            // Space-joined cohorts: ["Mathe", "Physik"] gives "Mathe Physik"; no cohorts gives "".
            get { return LehrerKohorten.Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? " " : "") + s2).Trim(); }
        }

        /// <summary>
        /// Must agree with Kohorten below, which puts the teacher group first under the same flag.
        /// </summary>
        public override int AnzahlKohorten => (KonfigurationViewModel.KonfigurationModel.CohortLehrerGruppeAnlegen ? 1 : 0) + LehrerKohorten.Count;

        public override List<string> Kohorten
        {
            get {
                var ret = new List<string>();

                if (KonfigurationViewModel.KonfigurationModel.CohortLehrerGruppeAnlegen) ret.Add(KonfigurationViewModel.KonfigurationModel.LehrerGruppe);
                ret.AddRange(LehrerKohorten);

                return ret;
            }
        }
        
        /// <summary>
        /// Empty unless GeneriereAusgabeFelder derived an Einschulung from the class column.
        /// </summary>
        public override string ProfileFieldKlasse => Einschulung > 0 ? Klassenbezeichnung : "";
        public override string ProfileFieldLehrerIn => "1";

        /// <summary>
        /// Any exception, such as a class number too large for int, marks the record with
        /// DatenAufbereiten instead of propagating.
        /// </summary>
        public override void GeneriereAusgabeFelder()
        {
            if (Fehler) return;
            try
            {
                var konfig = KonfigurationViewModel.KonfigurationModel;
                VorName = VorNameImport;
                NachName = NachNameImport;

                // Characters are mapped before the convention is applied, so shortening and
                // hashing work on mapped text; VorName and NachName keep the unmapped imports for
                // printing.
                var vorName = DatenModifizierung.MappeUmlaute(VorNameImport.Trim());

                vorName = DatenModifizierung.WendeNamensKonventionAn(vorName, konfig.LehrerVornamenKonvention, this);

                var nachName = DatenModifizierung.MappeUmlaute(NachNameImport.Trim());

                nachName = DatenModifizierung.WendeNamensKonventionAn(nachName, konfig.LehrerNachnamenKonvention, this);

                // An imported user name replaces the generated one verbatim with UserNamenSuffix
                // fixed at 1; it is still lowercased below when UserNameKleinbuchstaben is set.
                if (konfig.ImportiertenNutzernamenVerwenden && NutzerNameImport.Trim().Length > 0)
                {
                    UserName = NutzerNameImport;
                    UserNamenSuffix = 1;
                }
                else
                {
                    UserName = vorName + konfig.TrennzeichenLehrerNamen + nachName;
                }
                if (konfig.UserNameKleinbuchstaben) UserName = UserName.ToLower();

                var aktuellesJahr = DateTime.Now.Year;
                // Months up to July count toward the previous year: March of year Y gives Y-1,
                // September gives Y.
                if (DateTime.Now.Month <= 7) aktuellesJahr--;

                // Klasse oder Kurszuweisung??
                if (KlasseImport != null && 
                    KlasseImport.Length > 0 && 
                    KlasseImport != KonfigurationViewModel.KonfigurationModel.LehrerGruppe)
                {
                    // Reached only for a non-empty class that is not the teacher group text. Grade
                    // is resolved in order: a configured Stufenbezeichnung, then a configured
                    // Klassenbezeichnung (which also supplies the suffix), then leading digits; 0
                    // means not found, and without break the last matching entry wins.
                    var stufe = 0;
                    // ist die Stufe exakt zugewiesen
                    foreach (var sezu in konfig.Stufenbezeichnungen)
                        if (sezu.Kurzbezeichnung.ToUpper() == KlasseImport.ToUpper())
                        {
                            stufe = sezu.aktuelleStufe;
                        }
                    // ist die Klasse exakt zugewiesen
                    if (stufe == 0)
                    {
                        foreach (var kzz in konfig.Klassenbezeichnungen)
                            if (kzz.Kurzbezeichnung.ToUpper() == KlasseImport.ToUpper())
                            {
                                stufe = kzz.aktuelleStufe;
                                this.KlassenSuffix = kzz.Suffix;
                            }
                    }
                    if (stufe == 0)
                    {
                        // Klasse besteht aus einer Zahl mit einem optionalen Buchstaben
                        var klasseZeichen = KlasseImport.ToCharArray();
                        var stufeText = "";
                        var zusatz = "";
                        // Splits at the first non-digit: "7b" gives "7" and "b", "10" gives "10"
                        // and "", while "b7" gives an empty stufeText, so no grade is found.
                        for (int i = 0; i < klasseZeichen.Length; i++)
                        {
                            if (Char.IsDigit(klasseZeichen[i]) == false)
                            {
                                stufeText = KlasseImport.Substring(0, i);
                                zusatz = KlasseImport.Substring(i);
                                break;
                            }
                            else if (i == klasseZeichen.Length -1)
                            {
                                stufeText = KlasseImport;
                                break;
                            }
                        }

                        if (stufeText.Length > 0)
                        {
                            stufe = int.Parse(stufeText);
                            KlassenSuffix = zusatz.Replace(" ", "");
                        }
                    }

                    if (stufe != 0)
                    {
                        // Counts back to the entry year: year 2024, grade 7 and Einstiegsstufe 5
                        // give 2024 - 7 + 5 = 2022.
                        Einschulung = aktuellesJahr - stufe + konfig.Einstiegsstufe;
                        // Uses the last two digits: 2022 with suffix "b" gives "E22b".
                        Klassenbezeichnung = "E" + (Einschulung - 2000).ToString("00") + KlassenSuffix;
                    }
                }


                Passwort = PasswortGenerator.ZufaelligesPasswort(PasswortGenerator.UserTyp.Lehrer);

                // Catches an empty result, e.g. both conventions yielding "" with a blank
                // separator.
                if (UserName.Trim().Length == 0)
                {
                    this.Fehler = true;
                    this.FehlerUrsache = FehlerArt.UserNameLeer;
                }
            }
            catch (Exception)
            {
                Fehler = true;
                FehlerUrsache = FehlerArt.DatenAufbereiten;
                return;
            }
        }

        /// <summary>
        /// Coordinates are millimetres on a 210 × 297 area converted by PtAusMM; Offset shifts the
        /// section down so several can share a page. Without a template the logo goes at the
        /// section top; a template is stretched over the whole page.
        /// </summary>
        protected override void BeschreibePDFDokument(XGraphics g, int Offset, XImage Vorlage = null)
        {
            int yoffset = 65+ Offset;
            int yabstand = 6;

            // Bild der Vorlage rein
            if (Vorlage == null) g.DrawImage(XImage.FromFile(App.AppVerzeichnis + "Bilder\\Logineo_logo_1.png"), new XRect(PtAusMM(3, 3 + Offset), PtAusMM(96, 31 + Offset)));
            else g.DrawImage(Vorlage, new XRect(PtAusMM(0, 0), PtAusMM(210, 297)));

            XFont font = new XFont("Calibri", 14);
            XFont fontB = new XFont("Calibri", 14, XFontStyleEx.Bold);
            XFont fontI = new XFont("Calibri", 14, XFontStyleEx.Italic);

            // Captions at 25 mm, values at 64 mm; rows sit at 0, 5, 7 and 8 steps of yabstand (6
            // mm).
            g.DrawString("Zugangsdaten für:", font, XBrushes.Black, PtAusMM(25, yoffset));
            g.DrawString(VorName + " " + NachName, fontB, XBrushes.Black, PtAusMM(64, yoffset));

            g.DrawString("Internetadresse:", font, XBrushes.Black, PtAusMM(25, yoffset + 5*yabstand));
            g.DrawString($"https://{KonfigurationViewModel.KonfigurationModel.Schulnummer}.logineonrw-lms.de", fontI, XBrushes.Black, PtAusMM(64, yoffset + 5*yabstand));

            g.DrawString("Nutzername:", font, XBrushes.Black, PtAusMM(25, yoffset + 7*yabstand));
            g.DrawString(UserNameMitSuffix??"", font, XBrushes.Black, PtAusMM(64, yoffset + 7*yabstand));

            g.DrawString("Passwort:", font, XBrushes.Black, PtAusMM(25, yoffset + 8*yabstand));
            g.DrawString(Passwort??"", font, XBrushes.Black, PtAusMM(64, yoffset + 8*yabstand));


            QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode($"https://{KonfigurationViewModel.KonfigurationModel.Schulnummer}.logineonrw-lms.de", QRCoder.QRCodeGenerator.ECCLevel.H);


        QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData);
            System.Drawing.Bitmap qrCodeImage = qrCode.GetGraphic(5);

            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            // ImageConverter turns the GDI bitmap into encoded bytes so PdfSharp can load it from
            // a MemoryStream; the bitmap is disposed once copied.
            var bytes = (byte[])converter.ConvertTo(qrCodeImage, typeof(byte[]));
            qrCodeImage.Dispose();
            g.DrawImage(XImage.FromStream(new System.IO.MemoryStream(bytes)), new XRect(PtAusMM(135, yoffset), PtAusMM(190, yoffset+55)));

        }

        /// <summary>
        /// Labels are numbered left to right, then top to bottom, over the configured grid.
        /// </summary>
        protected override void BeschreibePDFEtikett(XGraphics g, int EtikettNr)
        {
            // Page minus margins divided by the count: margins of 5 mm left and right with two
            // columns give (210 - 5 - 5) / 2 = 100 mm per label.
            var etikettBreite = (210 - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandRechts - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandLinks) / KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal;
            var etikettHoehe = (297 - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandOben - KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandUnten) / KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlVertikal;
            
            // Position
            double y = ((EtikettNr / KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal) * etikettHoehe) + KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandOben;
            // Row is EtikettNr / columns, column EtikettNr % columns: with whole-number counts,
            // label 5 in a two-column grid sits in row 2, column 1.
            double x = ((EtikettNr % KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal) * etikettBreite) + KonfigurationViewModel.KonfigurationModel.PDFEtikettenRandLinks;

            // Bild der Vorlage rein
            XImage logo = XImage.FromFile(App.AppVerzeichnis + "Bilder\\Logineo_logo_2.png");

            var seitenverhaeltnis = (1.0 * logo.PixelHeight) / logo.PixelWidth;

            // The logo fills the label height minus 3 mm at top and bottom, its width taken from
            // the image's aspect ratio so it is not distorted.
            g.DrawImage(logo, new XRect(PtAusMM(x + 3, y + 3), PtAusMM(x + 3 + (etikettHoehe - 6) / seitenverhaeltnis, y + etikettHoehe - 3)));

            // QR-Code ist quadratisch
            // absatz ist erfahrungsgemäß groß genug
            double absatz = etikettBreite / 20;
            double zeilenabstand = etikettHoehe / 7;
            // Millimetres / 25.4 * 72 gives points, scaled by 0.55: a 35 mm label has 5 mm lines
            // and about 7.8 pt text.
            double fontsize = (zeilenabstand / 25.4) * 72 * 0.55;

            XFont font = new XFont("Calibri", fontsize);
            XFont fontb = new XFont("Calibri", fontsize, XFontStyleEx.Bold);
            XFont fonti = new XFont("Calibri", fontsize*0.8, XFontStyleEx.Italic);


            int breitePasswort;
            // The caption "Passwort:" is measured with a GDI font of the same size, and 0.22 *
            // width + 1 becomes the indent of every value so values line up.
            using (var messSchrift = new System.Drawing.Font("Calibri", Convert.ToSingle(fontsize)))
                breitePasswort = System.Windows.Forms.TextRenderer.MeasureText("Passwort:", messSchrift).Width;

            // Passwort-etc für die Beschriftung
            var passwortWortLaenge = breitePasswort * 0.22 + 1;
            // Text starts after the logo's width plus a gap of one twentieth of the label width.
            var xRandText = x + etikettHoehe / seitenverhaeltnis + absatz;

            g.DrawString("Name:", font, XBrushes.Black, PtAusMM(xRandText, y + zeilenabstand));
            g.DrawString(VorName + " " + NachName, fontb, XBrushes.Black, PtAusMM(xRandText + passwortWortLaenge,
                                                                                           y + zeilenabstand));

            // QR-Code
            QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode($"https://{KonfigurationViewModel.KonfigurationModel.Schulnummer}.logineonrw-lms.de", QRCoder.QRCodeGenerator.ECCLevel.H);

            QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData);

            System.Drawing.Bitmap qrCodeImage = qrCode.GetGraphic(5);

            System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
            var bytes = (byte[])converter.ConvertTo(qrCodeImage, typeof(byte[]));
            qrCodeImage.Dispose();
            // The QR code fills a square of half the label height in the lower right, inset 3 mm.
            g.DrawImage(XImage.FromStream(new System.IO.MemoryStream(bytes)), new XRect(PtAusMM(x + etikettBreite - etikettHoehe / 2 - 3, y + etikettHoehe / 2 - 3), PtAusMM(x + etikettBreite - 3, y + etikettHoehe - 3)));


            // Alle Infos
            g.DrawString("URL:", font, XBrushes.Black, PtAusMM(xRandText, y + 2.8 * zeilenabstand));
            g.DrawString($"https://{KonfigurationViewModel.KonfigurationModel.Schulnummer}.logineonrw-lms.de", fonti, XBrushes.Black, PtAusMM(xRandText + passwortWortLaenge,
                                                                                           y + 2.8 * zeilenabstand));
            
            g.DrawString("Nutzer:", font, XBrushes.Black, PtAusMM(xRandText, y + 4.5 * zeilenabstand));
            g.DrawString(UserNameMitSuffix??"", font, XBrushes.Black, PtAusMM(xRandText + passwortWortLaenge,
                                                                              y + 4.5 * zeilenabstand));
           
            g.DrawString("Passwort:", font, XBrushes.Black, PtAusMM(xRandText, y + 5.5 * zeilenabstand));
            g.DrawString(Passwort??"", font, XBrushes.Black, PtAusMM(xRandText + passwortWortLaenge, y + 5.5 * zeilenabstand));
        }

        /// <summary>
        /// Rows are 6 mm apart from 40 mm, columns at 20, 100 and 160 mm: Zeile 3 lands at 58 mm.
        /// </summary>
        protected override void BeschreibePDFListe(XGraphics g, int Zeile)
        {
            var yoffset = 40;
            var zeilenabstand = 6;

            
            g.DrawString(NachName + ", " + VorName, new XFont("Calibri", 11), XBrushes.Black, PtAusMM(20, yoffset + Zeile * zeilenabstand));
            g.DrawString(UserNameMitSuffix??"", new XFont("Calibri", 11), XBrushes.Black, PtAusMM(100, yoffset + Zeile*zeilenabstand));
            g.DrawString(Passwort??"", new XFont("Calibri", 11), XBrushes.Black, PtAusMM(160, yoffset + Zeile * zeilenabstand));

        }


    }
}

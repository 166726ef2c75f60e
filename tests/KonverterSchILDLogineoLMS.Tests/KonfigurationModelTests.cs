/*
 * Checks that a KonfigurationModel survives a round trip through XmlSerializer in memory. Single
 * settings, the tuple lists of level and class names, and the search words for import columns all
 * come back unchanged.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.Model.Enums;
using Xunit;

namespace KonverterSchILDLogineoLMS.Tests
{
    /// <summary>
    /// Konfig.xml: SpeicherKonfig schreibt das KonfigurationModel mit dem XmlSerializer, LeseKonfig liest es und
    /// ergänzt danach nur fehlende Suchwörter
    /// </summary>
    public class KonfigurationModelTests
    {
        [Fact]
        public void KonfigXmlBehaeltEinstellungenBezeichnungenUndSuchwoerter()
        {
            KonfigurationModel Konfig = new KonfigurationModel
            {
                Schulnummer = 123456,
                EmailGenerierung = EMailGenerierung.ManuelleDomain,
                ManuelleDomain = "schule.de",
                PDFEtikettenRandOben = 1.31
            };
            // Called on both the written and the read object, so both hold the default search
            // words before they are compared.
            Konfig.InitialisiereLeereFelder();
            Konfig.Stufenbezeichnungen.Add(("EF", "EF", 11));
            Konfig.Klassenbezeichnungen.Add(("Bären", "Baeren", 2));

            XmlSerializer Serializer = new XmlSerializer(typeof(KonfigurationModel));
            MemoryStream Datei = new MemoryStream();
            Serializer.Serialize(Datei, Konfig);
            // After writing, the stream stands at its end; without rewinding, Deserialize would
            // find no XML.
            Datei.Position = 0;
            KonfigurationModel Gelesen = (KonfigurationModel)Serializer.Deserialize(Datei);
            Gelesen.InitialisiereLeereFelder();

            Assert.Equal(123456, Gelesen.Schulnummer);
            Assert.Equal(EMailGenerierung.ManuelleDomain, Gelesen.EmailGenerierung);
            Assert.Equal("schule.de", Gelesen.ManuelleDomain);
            // Compared with exact equality, so the double must round-trip through its XML text
            // without loss.
            Assert.Equal(1.31, Gelesen.PDFEtikettenRandOben);
            Assert.Equal(("EF", "EF", 11), Gelesen.Stufenbezeichnungen.Single());
            var Klasse = Gelesen.Klassenbezeichnungen.Single();
            // "Bären" checks that the umlaut survives serialization.
            Assert.Equal("Bären", Klasse.Kurzbezeichnung);
            Assert.Equal("Baeren", Klasse.Suffix);
            Assert.Equal(2, Klasse.aktuelleStufe);
            // Equal counts show that initializing the read object adds no second copy of search
            // words already in the XML.
            Assert.Equal(Konfig.ImportSpaltenSuchwoerter.Count, Gelesen.ImportSpaltenSuchwoerter.Count);
            Assert.Contains("familienname", Gelesen.ImportSpaltenSuchwoerter.Single(s => s.Item1 == ImportSpalten.Nachname).Item2);
        }
    }
}

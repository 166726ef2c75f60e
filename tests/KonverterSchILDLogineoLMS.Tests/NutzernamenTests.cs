/*
 * Exercises DatenModifizierung.WendeNamensKonventionAn and LehrerModel.PruefeDaten through a
 * teacher subclass whose constructor fills name, import ID and user name directly. Each convention
 * test passes a name text and a convention and compares the exact resulting string. The suffix
 * test runs PruefeDaten on several teachers and checks the user name with suffix and the error
 * kind.
 */
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.Model.Enums;
using Xunit;

namespace KonverterSchILDLogineoLMS.Tests
{
    /// <summary>
    /// Lehrer mit Anzeigename, ID und Nutzername, wie GeneriereAusgabeFelder sie aus dem Import setzt
    /// </summary>
    internal class TestLehrer : LehrerModel
    {
        public TestLehrer(string Vorname, string Nachname, string ID = "", string Nutzername = "")
        {
            VorName = Vorname;
            NachName = Nachname;
            IDImport = ID;
            UserName = Nutzername;
        }
    }

    /// <summary>
    /// Regeln, nach denen die Nutzernamen gebildet und geprüft werden
    /// </summary>
    public class NutzernamenTests
    {
        /// <summary>
        /// Every call uses the same teacher, Jonas Müller; only the name text, the convention and
        /// the optional import ID change.
        /// </summary>
        private static string WendeAn(string Name, Namenskonventionen Konvention, string ID = "")
        {
            return DatenModifizierung.WendeNamensKonventionAn(Name, Konvention, new TestLehrer("Jonas", "Müller", ID));
        }

        [Theory]
        [InlineData(Namenskonventionen.NurErsterNamensteil, "Anna-Lena")]
        [InlineData(Namenskonventionen.NurEersterNamesteilBindestrichTrennen, "Anna")]
        [InlineData(Namenskonventionen.DoppelNamenMinus, "Anna-Lena-Marie")]
        [InlineData(Namenskonventionen.DoppelNamenKonkateniert, "Anna-LenaMarie")]
        [InlineData(Namenskonventionen.ErsterBuchstabe, "A")]
        [InlineData(Namenskonventionen.ZweiBuchstaben, "An")]
        [InlineData(Namenskonventionen.DreiBuchstaben, "Ann")]
        [InlineData(Namenskonventionen.NichtVerwenden, "")]
        public void NamensteileUndBuchstaben(Namenskonventionen Konvention, string Erwartet)
        {
            // The input has two spaces before Marie. DoppelNamenMinus still gives Anna-Lena-Marie
            // with a single hyphen there, so no empty part appears between the spaces.
            Assert.Equal(Erwartet, WendeAn("Anna-Lena  Marie", Konvention));
        }

        [Fact]
        public void ZweiZiffernHaengenAmAnzeigenamenUndAmNamen()
        {
            // The two digits are the same for every letter count of one name ("Mueller" gives 19)
            // but differ between names ("Jonas" gives 56).
            Assert.Equal("M19", WendeAn("Mueller", Namenskonventionen.ErsterBuchstabeZweiZiffernAbV04));
            Assert.Equal("Mu19", WendeAn("Mueller", Namenskonventionen.ZweiBuchstabenZweiZiffern));
            Assert.Equal("Mue19", WendeAn("Mueller", Namenskonventionen.DreiBuchstabenZweiZiffern));
            Assert.Equal("J56", WendeAn("Jonas", Namenskonventionen.ErsterBuchstabeZweiZiffernAbV04));
            // Only the form is checked: one letter, then a two-digit number from 10 to 99.
            Assert.Matches("^M[1-9][0-9]$", WendeAn("Mueller", Namenskonventionen.ErsterBuchstabeZweiZiffern));
        }

        [Fact]
        public void KurzeNamenBleibenGanz()
        {
            TestLehrer Lehrer = new TestLehrer("Li", "Wu");

            // A name shorter than the requested letter count is kept whole, and the digits are
            // still appended.
            Assert.Equal("Li", DatenModifizierung.WendeNamensKonventionAn("Li", Namenskonventionen.DreiBuchstaben, Lehrer));
            Assert.Equal("Li83", DatenModifizierung.WendeNamensKonventionAn("Li", Namenskonventionen.DreiBuchstabenZweiZiffern, Lehrer));
        }

        [Fact]
        public void ImportIDUndLeererName()
        {
            Assert.Equal("4711", WendeAn("Mueller", Namenskonventionen.ImportID, "4711"));
            Assert.Equal("", WendeAn("   ", Namenskonventionen.NurErsterNamensteil));
            // An empty name yields an empty result even when an import ID is set.
            Assert.Equal("", WendeAn("", Namenskonventionen.ImportID, "4711"));
        }

        [Fact]
        public void SuffixNummeriertUndFehltNurBeiNichtUnterscheidbaren()
        {
            TestLehrer Erster = new TestLehrer("Jonas", "Müller", "", "jonas.mueller") { UserNamenSuffix = 1 };
            TestLehrer Zweiter = new TestLehrer("Jonas", "Müller", "", "jonas.mueller") { UserNamenSuffix = 2 };
            TestLehrer OhneSuffix = new TestLehrer("Jonas", "Müller");
            TestLehrer Unlesbar = new TestLehrer("", "") { Fehler = true, FehlerUrsache = UserModel.FehlerArt.DatenLesen };

            foreach (TestLehrer Lehrer in new[] { Erster, Zweiter, OhneSuffix, Unlesbar })
                Lehrer.PruefeDaten();

            // Suffix 1 leaves the name bare while suffix 2 appends 2, and neither of the two
            // same-named teachers is an error.
            Assert.Equal("jonas.mueller", Erster.UserNameMitSuffix);
            Assert.Equal("jonas.mueller2", Zweiter.UserNameMitSuffix);
            Assert.False(Erster.Fehler || Zweiter.Fehler);
            // A teacher whose suffix is left at its default is flagged NichtUnterscheidbar by
            // PruefeDaten.
            Assert.Equal(UserModel.FehlerArt.NichtUnterscheidbar, OhneSuffix.FehlerUrsache);
            Assert.True(OhneSuffix.Fehler);
            // An error already set to DatenLesen before PruefeDaten keeps that kind.
            Assert.Equal(UserModel.FehlerArt.DatenLesen, Unlesbar.FehlerUrsache);
        }
    }
}

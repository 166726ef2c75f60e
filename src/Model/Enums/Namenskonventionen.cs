/*
 * Defines thirteen naming-convention variants, from double-name handling to letter-and-digit
 * abbreviations, plus NichtVerwenden and ImportID.
 */
namespace KonverterSchILDLogineoLMS.Model.Enums {
  /// <summary>Enum zum Erfassen der Namenskonventionsvarianten</summary>
  public enum Namenskonventionen
  {
    /// <summary>
    /// No explicit values are set, so members number 0 to 12 in declaration order, and reordering
    /// them changes those numbers.
    /// </summary>
    DoppelNamenMinus,
    DoppelNamenKonkateniert,
    NurErsterNamensteil,
    NurEersterNamesteilBindestrichTrennen,
    ErsterBuchstabeZweiZiffern,
    ErsterBuchstabeZweiZiffernAbV04,
    ErsterBuchstabe,
    ZweiBuchstabenZweiZiffern,
    ZweiBuchstaben,
    DreiBuchstabenZweiZiffern,
    DreiBuchstaben,
    NichtVerwenden,
    ImportID
  } // enum Namenskonventionen
}

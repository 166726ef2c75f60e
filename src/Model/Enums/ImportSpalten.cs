/*
 * Names the kinds of import column; Unbekannt, being first, is the zero default.
 */
namespace KonverterSchILDLogineoLMS.Model.Enums
{
  public enum ImportSpalten
  {
    Unbekannt,
    Vorname,
    Nachname,
    Klasse,
    EMail,
    GruppeKursKlasse,
    GruppeKursStufe,
    GruppeKursSchule,
    NutzerName,
    ID,
    LehrerIn
  } // enum ImportSpalten
}

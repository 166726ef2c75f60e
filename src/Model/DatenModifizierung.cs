/*
 * Turns raw names into pieces for generated user names: WendeNamensKonventionAn cuts or encodes a
 * name by the chosen convention, and MappeUmlaute rewrites every character through a table loaded
 * once from Zeichenersetzen.csv in the configuration folder. The table stays cached in a static
 * field for the rest of the process, so edits to the file need a restart to take effect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KonverterSchILDLogineoLMS.Model.Enums;
using KonverterSchILDLogineoLMS.Model.Utilities;

namespace KonverterSchILDLogineoLMS.Model
{
    public class DatenModifizierung
    {

        /// <summary>
        /// Splitting drops empty entries, so namensteile[0] is never empty and the one-character
        /// substrings below cannot fail; a blank name yields "" under every convention, ImportID
        /// included, as does any convention the switch does not list.
        /// </summary>
        public static string WendeNamensKonventionAn(string Name, Enums.Namenskonventionen Konvention, UserModel User)
        {
            var namensteile = Name.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            var retVal = "";

            if (namensteile.Length > 0)
            {
                switch (Konvention)
                {
                    case Namenskonventionen.NurErsterNamensteil:
                        retVal = namensteile[0];
                        break;
                    case Namenskonventionen.NurEersterNamesteilBindestrichTrennen:
                        // First part, cut at its first hyphen: "Anna-Lena Marie" gives "Anna".
                        retVal = namensteile[0].Split('-')[0];
                        break;
                    case Namenskonventionen.DoppelNamenMinus:
                        // Joins all parts with hyphens, the separator added only once s1 is
                        // non-empty: "Anna Lena" gives "Anna-Lena".
                        retVal = namensteile.Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? "-" : "") + s2);
                        break;
                    case Namenskonventionen.DoppelNamenKonkateniert:
                        retVal = namensteile.Aggregate("", (s1, s2) => s1 + s2);
                        break;
                    case Namenskonventionen.ErsterBuchstabeZweiZiffern:

                        // Casting to uint before the modulo keeps the remainder at 0 to 89, so the
                        // number is 10 to 99 and always two digits; it depends on AnzeigeName
                        // alone, not on Name.
                        var ziffernBisV03 = (int)((uint)User.AnzeigeName.GetHashCode() % 90) + 10;
                        retVal = namensteile[0].Substring(0, 1) + ziffernBisV03.ToString("00");
                        break;
                    case Namenskonventionen.ErsterBuchstabeZweiZiffernAbV04:
                        // Hashes display name plus name; for a non-negative hash, % 90 + 10 gives
                        // 10 to 99.
                        var ziffernAbV04 = Convert.ToInt32(Hashing.HashwertInt(User.AnzeigeName + Name) % 90 + 10);                        
                        retVal = namensteile[0].Substring(0, 1) + ziffernAbV04.ToString("00");
                        break;
                    case Namenskonventionen.ErsterBuchstabe:
                        retVal = namensteile[0].Substring(0, 1);
                        break;
                    case Namenskonventionen.ZweiBuchstabenZweiZiffern:
                        var ziffernZweiBuchstaben = Convert.ToInt32(Hashing.HashwertInt(User.AnzeigeName + Name) % 90 + 10);
                        // Math.Min keeps Substring in range for short parts: a part "Al" stays
                        // "Al" instead of throwing.
                        retVal = namensteile[0].Substring(0, Math.Min(2, namensteile[0].Length)) + ziffernZweiBuchstaben.ToString("00");
                        break;
                    case Namenskonventionen.ZweiBuchstaben:
                        retVal = namensteile[0].Substring(0, Math.Min(2, namensteile[0].Length));
                        break;
                    case Namenskonventionen.DreiBuchstabenZweiZiffern:
                        var ziffernDreiBuchstaben = Convert.ToInt32(Hashing.HashwertInt(User.AnzeigeName + Name) % 90 + 10);
                        retVal = namensteile[0].Substring(0, Math.Min(3, namensteile[0].Length)) + ziffernDreiBuchstaben.ToString("00");
                        break;
                    case Namenskonventionen.DreiBuchstaben:
                        retVal = namensteile[0].Substring(0, Math.Min(3, namensteile[0].Length));
                        break;
                    case Namenskonventionen.ImportID:
                        retVal = User.IDImport;
                        break;
                    case Namenskonventionen.NichtVerwenden:
                        retVal = "";
                        break;
                }
            }

            return retVal;
        }

        private static Dictionary<char, string> _UmlautMapping;
        private static Dictionary<char, string> UmlautMapping
        {
            get
            {
                if (_UmlautMapping == null)
                {
                    _UmlautMapping = new Dictionary<char, string>();

                    // Reached on first access only; a missing file surfaces as the exception
                    // thrown by File.ReadAllLines.
                    var zeilen = File.ReadAllLines(App.KonfigVerzeichnis + "Zeichenersetzen.csv");
                    for (var i = 0; i < zeilen.Length; i++)
                    {
                        if (zeilen[i].StartsWith("//") || zeilen[i].Length == 0)
                        {
                            // Kommentar und leere Zeilen ignorieren
                        }
                        else
                        {
                            var felder = zeilen[i].Split(';');
                            if (felder.Length != 2)
                                throw new Exception("Fehler in der Mapping Datei Zeichenersetzen.csv. Zeile " + i + ": " + zeilen[i]);
                            try
                            {
                                // Each data line must be code;replacement with a decimal character
                                // code; a non-numeric code or a character listed twice makes Parse
                                // or Add throw, rewrapped with the zero-based index i and the line
                                // text.
                                _UmlautMapping.Add((char)int.Parse(felder[0]), felder[1]);
                            }
                            catch (Exception)
                            {
                                throw new Exception("Fehler in der Mapping Datei Zeichenersetzen.csv. Zeile " + i + ": " + zeilen[i]);
                            }

                        }
                    }

                }
                return _UmlautMapping;
            }
        }

        /// <summary>
        /// Characters missing from the table become "?", plain letters included, so the table acts
        /// as a whitelist: with entries only for 'a' and 'ä'→"ae", "Mä" becomes "?ae".
        /// </summary>
        public static string MappeUmlaute(string wert)
        {
            char[] zeichen = wert.ToCharArray();
            string ret = "";
            for (int i = 0; i < zeichen.Length; i++)
            {
                if (UmlautMapping.Keys.Contains(zeichen[i])) ret += UmlautMapping[zeichen[i]];
                else ret += "?";
            }
            return ret;
        }

    }
}

/*
 * Produces account passwords according to a per-user-type policy read from the shared
 * configuration: the configured template unchanged, eight random lowercase letters and digits, an
 * eight-character mix with at least one character of each class, or a word from Lexikon.txt
 * followed by two digits. Every random character comes from SelektiereZufaelligeZeichen, which
 * draws its indices from Zufallszahl, and Zufallszahl reads from a single static cryptographic
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using KonverterSchILDLogineoLMS.Model.Enums;

namespace KonverterSchILDLogineoLMS.Model
{
    /// <summary>
    /// Generiert zufällige Passwörter
    /// </summary>
    public class PasswortGenerator
    {
        private static readonly RandomNumberGenerator _Zufallsgenerator = RandomNumberGenerator.Create();

        /// <summary>
        /// Typ des Users
        /// </summary>
        public enum UserTyp
        {
            Schueler,
            Lehrer
        }

        /// <summary>
        /// Erzeugt ein Passwort gemäß der konfigurierten Passwortrichtlinie
        /// </summary>
        /// <returns>Passwort als String</returns>
        public static string ZufaelligesPasswort(UserTyp UserTyp)
        {
            string PasswortVorlage = "";
            // Fallback used if UserTyp matches neither case, for example an integer cast to the
            // enum; the template then stays empty.
            PasswortRichtlinie PasswortRichtlinie = PasswortRichtlinie.ZufallNormal;
            switch (UserTyp)
            {
                case UserTyp.Lehrer:
                    PasswortVorlage = ViewModel.KonfigurationViewModel.KonfigurationModel.StandardpasswortLehrer;
                    PasswortRichtlinie = ViewModel.KonfigurationViewModel.KonfigurationModel.PasswortRichtlinieLehrer;
                    break;
                case UserTyp.Schueler:
                    PasswortVorlage = ViewModel.KonfigurationViewModel.KonfigurationModel.StandardpasswortSchueler;
                    PasswortRichtlinie = ViewModel.KonfigurationViewModel.KonfigurationModel.PasswortRichtlinieSchueler;
                    break;
            }

            string kleinBuchstaben = "abcdefghijkmnpqrstuvwxyz";
            string grossBuchstaben = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            string ziffern = "123456789";
            string sonderzeichen = "?!-+$#=&%*";


            switch (PasswortRichtlinie)
            {
                case PasswortRichtlinie.Manuell:
                    return PasswortVorlage;
                case PasswortRichtlinie.ZufallNormal:
                    return SelektiereZufaelligeZeichen(kleinBuchstaben + ziffern, 8);
                case PasswortRichtlinie.ZufallKomplex:
                    List<string> Komplex = new List<string>();
                    // Slot 0 draws from letters and digits only. Slots 1 to 4 give one lowercase
                    // letter, one uppercase letter, one digit and one special character. Slot 5
                    // draws from all sets, and slots 6 and 7 from letters and digits, for eight
                    // characters in total.
                    Komplex.Add(SelektiereZufaelligeZeichen(kleinBuchstaben + grossBuchstaben + ziffern, 1));
                    Komplex.Add(SelektiereZufaelligeZeichen(kleinBuchstaben, 1));
                    Komplex.Add(SelektiereZufaelligeZeichen(grossBuchstaben, 1));
                    Komplex.Add(SelektiereZufaelligeZeichen(ziffern, 1));
                    Komplex.Add(SelektiereZufaelligeZeichen(sonderzeichen, 1));
                    Komplex.Add(SelektiereZufaelligeZeichen(kleinBuchstaben + grossBuchstaben + ziffern + sonderzeichen, 1));
                    for (int i = 0; i < 2; i++)
                        Komplex.Add(SelektiereZufaelligeZeichen(kleinBuchstaben + grossBuchstaben + ziffern, 1));
                    //Durchmischen
                    for (int i = 0; i < 20; i++)
                    {
                        //Von 1 bis 6 Verschieben
                        int neu = Zufallszahl(1, 7);
                        // Each round removes the character at index 1 to 7 and reinserts it at
                        // index 1 to 6 of the seven that remain. Index 0 is never moved, so the
                        // password never starts with a special character.
                        int alt = Zufallszahl(1, 8);
                        string zeichen = Komplex[alt];
                        Komplex.RemoveAt(alt);
                        Komplex.Insert(neu, zeichen);
                    }
                    return Komplex.Aggregate("", (s1, s2) => s1 + s2);
                case PasswortRichtlinie.LexikalischZweiZiffern:
                    try
                    {
                        // Spaces inside each line are removed and lines that end up empty are
                        // dropped; the chosen word is lowercased and gets two digits from 1 to 9.
                        List<string> Lexikon = File.ReadAllLines(App.KonfigVerzeichnis + "Lexikon.txt").ToList();
                        Lexikon = Lexikon.Select(x => x.Replace(" ", "")).ToList();
                        Lexikon.RemoveAll(x => x == "");
                        return Lexikon[Zufallszahl(0, Lexikon.Count)].ToLower().Trim() + SelektiereZufaelligeZeichen(ziffern, 2);
                    }
                    catch (Exception)
                    {
                        // Any failure is replaced by this one exception, for example a missing
                        // file, or no usable line: Zufallszahl(0, 0) returns 0 and Lexikon[0] then
                        // throws.
                        throw new Exception("Fehler beim Auslesen der Datei Lexikon.txt");
                    }
            }

            return "";
        }

        /// <summary>
        /// Selektiert für das Passwort zufällige Zeichen
        /// </summary>
        /// <param name="Zeichensatz">Zu verwendender Zeichensatz</param>
        /// <param name="Laenge">Anzahl der Selektierten Zeichen</param>
        /// <returns>Selektierte Zeichen</returns>
        private static string SelektiereZufaelligeZeichen(string Zeichensatz, int Laenge)
        {
            // Each of the Laenge characters is chosen independently and uniformly from
            // Zeichensatz, so characters may repeat.
            string result = "";
            for (int i = 0; i < Laenge; i++)
                result += Zeichensatz.Substring(Zufallszahl(0, Zeichensatz.Length), 1);
            return result;
        }

        /// <summary>
        /// Liefert eine kryptographisch sichere Zufallszahl im Bereich [Minimum, Maximum)
        /// </summary>
        /// <param name="Minimum">Untere Grenze (inklusive)</param>
        /// <param name="Maximum">Obere Grenze (exklusive)</param>
        /// <returns>Zufallszahl</returns>
        private static int Zufallszahl(int Minimum, int Maximum)
        {
            if (Maximum <= Minimum)
                return Minimum;

            uint bereich = (uint)(Maximum - Minimum);
            // grenze is the largest multiple of bereich not above uint.MaxValue; draws at or above
            // it are repeated so every remainder is equally likely. Example: bereich 10 gives
            // uint.MaxValue % 10 = 5 and grenze 4294967290, and only the six values 4294967290 to
            // 4294967295 are drawn again.
            uint grenze = uint.MaxValue - uint.MaxValue % bereich;
            byte[] puffer = new byte[4];
            uint wert;
            do
            {
                _Zufallsgenerator.GetBytes(puffer);
                wert = BitConverter.ToUInt32(puffer, 0);
            } while (wert >= grenze);

            return (int)(Minimum + wert % bereich);
        }
    }
}

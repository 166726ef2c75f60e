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

        private static Random _Random = new Random();
   
        public static string WendeNamensKonventionAn(string Name, Enums.Namenskonventionen Konvention, UserModel User)
        {
            var adummy = Name.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            var retVal = "";

            if (adummy.Length > 0)
            {
                switch (Konvention)
                {
                    case Namenskonventionen.NurErsterNamensteil:
                        retVal = adummy[0];
                        break;
                    case Namenskonventionen.NurEersterNamesteilBindestrichTrennen:
                        retVal = adummy[0].Split('-')[0];
                        break;
                    case Namenskonventionen.DoppelNamenMinus:
                        retVal = adummy.ToList().Aggregate("", (s1, s2) => s1 + (s1.Length > 0 ? "-" : "") + s2);
                        break;
                    case Namenskonventionen.DoppelNamenKonkateniert:
                        retVal = adummy.ToList().Aggregate("", (s1, s2) => s1 + s2);
                        break;
                    case Namenskonventionen.ErsterBuchstabeZweiZiffern:

                        var ri = (int)((uint)User.AnzeigeName.GetHashCode() % 90) + 10;
                        retVal = adummy[0].Substring(0, 1) + ri.ToString("00");
                        break;
                    case Namenskonventionen.ErsterBuchstabeZweiZiffernAbV04:
                        var rinew = Convert.ToInt32(Hashing.HashwertInt(User.AnzeigeName + Name) % 90 + 10);                        
                        retVal = adummy[0].Substring(0, 1) + rinew.ToString("00");
                        break;
                    case Namenskonventionen.ErsterBuchstabe:
                        retVal = adummy[0].Substring(0, 1);
                        break;
                    case Namenskonventionen.ZweiBuchstabenZweiZiffern:
                        var rinew2 = Convert.ToInt32(Hashing.HashwertInt(User.AnzeigeName + Name) % 90 + 10);
                        retVal = adummy[0].Substring(0, Math.Min(2, adummy[0].Length)) + rinew2.ToString("00");
                        break;
                    case Namenskonventionen.ZweiBuchstaben:
                        retVal = adummy[0].Substring(0, Math.Min(2, adummy[0].Length));
                        break;
                    case Namenskonventionen.DreiBuchstabenZweiZiffern:
                        var rinew3 = Convert.ToInt32(Hashing.HashwertInt(User.AnzeigeName + Name) % 90 + 10);
                        retVal = adummy[0].Substring(0, Math.Min(3, adummy[0].Length)) + rinew3.ToString("00");
                        break;
                    case Namenskonventionen.DreiBuchstaben:
                        retVal = adummy[0].Substring(0, Math.Min(3, adummy[0].Length));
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

                    var tmp = File.ReadAllLines(App.KonfigVerzeichnis + "Zeichenersetzen.csv");
                    for (var i = 0; i < tmp.Length; i++)
                    {
                        if (tmp[i].StartsWith("//") || tmp[i].Length == 0)
                        {
                            // Kommentar und leere Zeilen ignorieren
                        }
                        else
                        {
                            var asdummy = tmp[i].Split(';');
                            if (asdummy.Length != 2)
                                throw new Exception("Fehler in der Mapping Datei Zeichenersetzen.csv. Zeile " + i + ": " + tmp[i]);
                            try
                            {
                                var iWert = int.Parse(asdummy[0]);
                                var c = (char)iWert;
                                var rep = asdummy[1];

                                _UmlautMapping.Add(c, rep);
                            }
                            catch (Exception error)
                            {
                                throw new Exception("Fehler in der Mapping Datei Zeichenersetzen.csv. Zeile " + i + ": " + tmp[i]);
                            }

                        }
                    }

                }
                return _UmlautMapping;
            }
        }

        public static string MappeUmlaute(string wert)
        {
            char[] c1 = wert.ToCharArray();
            string ret = "";
            for (int i = 0; i < c1.Length; i++)
            {
                if (UmlautMapping.Keys.Contains(c1[i])) ret += UmlautMapping[c1[i]].ToString();
                else ret += "?";
            }
            return ret;
        }

    }
}

/*
 * Keeps a list of created users, stamped with the application version, and answers lookups against
 * it through hashed names, IDs and user names rather than plain text. IstUserEnthalten decides
 * whether an incoming teacher or student matches an entry, IstSuffixFrei whether a numbered user
 * name is still free, and NeuerEintrag appends an entry built from a user.
 */
using KonverterSchILDLogineoLMS.Model.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace KonverterSchILDLogineoLMS.Model
{
    public class UserLogModel
    {
        public enum UserLogAntwort
        {
            NichtEnthalten = 0,
            Eindeutig = 1,
            WechselInStufensystem = 2, // Die Sonderkombo
            NichtEindeutig = 3,
            Fehler = 4,
            Erfolgreich = 5,
            Bereitsenthalten = 6
        }

        public UserLogModel()
        {
            Version = App.Version;
            UserLog = new List<UserLogModelEintrag>();
        }

        public List<UserLogModelEintrag> UserLog { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Appends without checking for an existing entry and returns Erfolgreich in every case.
        /// </summary>
        public UserLogModel.UserLogAntwort NeuerEintrag(UserModel User)
        {
            UserLog.Add(new UserLogModelEintrag(User));
            
            return UserLogAntwort.Erfolgreich;
        }

        /// <summary>
        /// Free unless an entry with the same hashed user name holds that suffix: with "max.muster"
        /// stored under suffix 1, suffix 1 is taken and 2 is free.
        /// </summary>
        public bool IstSuffixFrei(string Username, int Suffix)
        {
            var HashUserName = Hashing.Hashwert(Username);
            return !UserLog.Where(u => u.HashUserName == HashUserName).Any(u => u.Suffix == Suffix);
        }

        /// <summary>
        /// A non-blank import ID decides alone; only without one is the display-name hash used, and
        /// if both are blank only entries with an empty HashName match. Obsolete entries and
        /// entries of another runtime type never match.
        /// </summary>
        public UserLogModel.UserLogAntwort IstUserEnthalten(UserModel User, out UserLogModelEintrag UserLogEintrag)
        {
            var HashName = "";
            if (User.AnzeigeName.Trim().Length > 0)  HashName = Hashing.Hashwert(User.AnzeigeName);
            var HashID = "";
            if (User.IDImport.Trim().Length > 0)  HashID = Hashing.Hashwert(User.IDImport);
            
            var treffer = UserLog
                .Where(u => u.Obsolete == false)
                .Where(u => u.Type == User.GetType().ToString())
                .Where(u => 
                    ((HashID.Length > 0 && u.HashID == HashID) || 
                    (HashID.Length == 0 && u.HashName == HashName))).ToList();

            // Teachers: exactly one hit is Eindeutig, none NichtEnthalten, several NichtEindeutig.
            if (User is LehrerModel)
            {
                UserLogEintrag = null;
                if (treffer.Count == 1)
                {
                    UserLogEintrag = treffer[0];
                    return UserLogAntwort.Eindeutig;
                }
                else if (treffer.Count == 0) return UserLogAntwort.NichtEnthalten;
                else return UserLogAntwort.NichtEindeutig;
                
            }
            else if (User is SchuelerModel schueler)
            {
                // Normalfall: Hashwert ist eindeutig, Klasse ist vorhanden oder leer, aber korrekt
                var eintraege = treffer.Where(s => s.Klassenbezeichnung == schueler.Klassenbezeichnung).ToList();
                UserLogEintrag = null;
                if (eintraege.Count == 1)
                {
                    UserLogEintrag = eintraege[0];
                    return UserLogAntwort.Eindeutig;
                }
                else if (eintraege.Count > 1) return UserLogAntwort.NichtEindeutig;

                // Kurztest! Schüler steigt im Stufensystem auf -> Kohorte gleiches Einschulungsjahr
                eintraege = treffer.Where(s => schueler.Klassenbezeichnung == schueler.Stufenbezeichnung && s.Einschulungsjahr == schueler.Einschulung).ToList();
                // The second pass keeps entries only when the student's own class label equals its
                // grade label, matching then on Einschulungsjahr; otherwise the list is empty and
                // the result is NichtEnthalten.
                if (eintraege.Count == 1)
                {
                    UserLogEintrag = eintraege[0];
                    return UserLogAntwort.WechselInStufensystem;
                }
                else if (eintraege.Count == 0) return UserLogAntwort.NichtEnthalten;
                else return UserLogAntwort.NichtEindeutig;

            }
            else
            {
                // Any other user type gives Fehler with no entry.
                UserLogEintrag = null;
                return UserLogAntwort.Fehler;

            }

        }
    }
}

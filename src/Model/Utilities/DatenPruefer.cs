/*
 * Gives every error-free imported user a user name suffix and flags users that cannot be told
 * apart. Users found in the loaded UserLog first take over their logged suffix and that log entry
 * is marked obsolete. Users that match each other within the import are then flagged with suffix
 * -1. Remaining new users get the lowest suffix that is used neither in the import nor in the log.
 * Every assignment is recorded in UserLogNachImport, which is cleared at the start of each run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace KonverterSchILDLogineoLMS.Model.Utilities
{
    public class DatenPruefer
    {
        /// <summary>
        /// Users already carrying Fehler are left out of all steps; users with a suffix other than
        /// 0 are taken as already assigned and skipped.
        /// </summary>
        public static void PruefeAufDoppelteUser(KonverterModel Model)
        {
            Model.UserLogNachImport.UserLog.Clear();
            List<SchuelerModel> Schueler = Model.Schuelerliste.Where(s => !s.Fehler).ToList();
            List<LehrerModel> Lehrer = Model.Lehrerliste.Where(l => !l.Fehler).ToList();
            List<UserModel> alleUser = new List<UserModel>();
            alleUser.AddRange(Schueler);
            alleUser.AddRange(Lehrer);

            foreach(LehrerModel l in Lehrer)
            {
                if (l.UserNamenSuffix != 0) continue;

                UserLogModelEintrag eintrag;

                // For teachers, Eindeutig reuses the logged suffix and NichtEindeutig flags the
                // teacher; any other answer leaves suffix 0, so the teacher is handled as new
                // below.
                UserLogModel.UserLogAntwort antwortAufAnfrage = Model.UserLog.IstUserEnthalten(l, out eintrag);

                if (antwortAufAnfrage == UserLogModel.UserLogAntwort.Eindeutig)
                {
                    l.UserNamenSuffix = eintrag.Suffix;
                    Model.UserLogNachImport.NeuerEintrag(l);
                    eintrag.Obsolete = true;
                    l.UserLogEintrag = eintrag;
                }
                
                if (antwortAufAnfrage == UserLogModel.UserLogAntwort.NichtEindeutig)
                {
                    l.Fehler = true;
                    l.FehlerUrsache = UserModel.FehlerArt.NichtUnterscheidbar;
                }
            }

            foreach(SchuelerModel s in Schueler)
            {
                if (s.UserNamenSuffix != 0) continue;
                UserLogModelEintrag eintrag;

                UserLogModel.UserLogAntwort antwortAufAnfrage = Model.UserLog.IstUserEnthalten(s, out eintrag);

                // Students also accept WechselInStufensystem and keep the logged suffix; there is
                // no NichtEindeutig branch for students here.
                if (antwortAufAnfrage == UserLogModel.UserLogAntwort.Eindeutig ||
                    antwortAufAnfrage == UserLogModel.UserLogAntwort.WechselInStufensystem)
                {
                    s.UserNamenSuffix = eintrag.Suffix;
                    Model.UserLogNachImport.NeuerEintrag(s);
                    eintrag.Obsolete = true;
                    s.WechselInStufensystem = 
                        (antwortAufAnfrage == UserLogModel.UserLogAntwort.WechselInStufensystem);
                    s.UserLogEintrag = eintrag;
                }
            }

            // nicht unterscheidbar: gleiche ID im Import, oder eine ID fehlt und gleicher Klassenname und Anzeigename; für Lehrer: selber Anzeigename
            Lehrer.Where(l => !l.Fehler && 
            Lehrer.Where(l2 => l2.IDImport.Length > 0 && l.IDImport.Length > 0 && l2.IDImport == l.IDImport || 
                               (l2.IDImport.Length == 0 || l.IDImport.Length == 0) && l2.AnzeigeName == l.AnzeigeName).Count() > 1).ToList().ForEach(
                                l => {
                                    // The inner count includes the teacher itself, so more than
                                    // one means at least one other match; a teacher already
                                    // matched from the log can still be flagged here and its
                                    // suffix becomes -1.
                                    l.Fehler = true; l.FehlerUrsache = UserModel.FehlerArt.NichtUnterscheidbar;
                                    l.UserNamenSuffix = -1;
                                });
            Schueler.Where(s => !s.Fehler &&
            Schueler.Where(s2 => s2.IDImport.Length > 0 && s.IDImport.Length > 0 && s2.IDImport == s.IDImport ||
                                (s2.IDImport.Length == 0 || s.IDImport.Length == 0) && s2.AnzeigeName == s.AnzeigeName && s2.Klassenbezeichnung == s.Klassenbezeichnung).Count() > 1).ToList().ForEach(
                                s => {
                                    s.Fehler = true; s.FehlerUrsache = UserModel.FehlerArt.NichtUnterscheidbar;
                                    s.UserNamenSuffix = -1;
                                });

            // mehrfach vorkommende UserNamen ermitteln
            List<string> UserNames = 
                alleUser.Where(u => !u.Fehler).Select(u => u.UserName).ToList();

            // Names that occur more than once among error-free users, whatever their suffix, with
            // Distinct keeping each name once.
            Model.DoppelteUserNamen.Clear();
            Model.DoppelteUserNamen.AddRange(
                UserNames.Where(un => { return UserNames.Where(un2 => un2 == un).Count() > 1; }).Distinct().ToList());

            // neue User: Lehrer sortieren nach Nachname, Schüler nach Einschulung
            var neueLehrer = Lehrer.Where(l => !l.Fehler && l.UserNamenSuffix == 0).OrderBy(l => l.NachName).ToList();
            var neueSchueler = Schueler.Where(s => !s.Fehler && s.UserNamenSuffix == 0).OrderBy(s => s.Einschulung).ToList();

            // Tries suffixes from 1 upward until one is taken by no imported user with the same
            // name and is free in the log. Example: logged suffixes 1 and 2 give 3; because the
            // suffix is assigned at once, the next new user of that name gets 4.
            foreach (LehrerModel l in neueLehrer)
            {
                for (int suffix = 1; ; suffix++)
                {
                    if (alleUser.Where(u => u.UserName == l.UserName && u.UserNamenSuffix == suffix).Count() == 0 &&
                        Model.UserLog.IstSuffixFrei(l.UserName, suffix))
                    {
                        l.UserNamenSuffix = suffix;
                        Model.UserLogNachImport.NeuerEintrag(l);
                        break;
                    }
                }
            }

            // Students take suffixes in order of Einschulung under the same rule as teachers.
            foreach (SchuelerModel u in neueSchueler)
            {
                for (int suffix = 1; ; suffix++)
                {
                    if (alleUser.Where(u2 => u2.UserName == u.UserName && u2.UserNamenSuffix == suffix).Count() == 0 &&
                        Model.UserLog.IstSuffixFrei(u.UserName,suffix))
                    {
                        u.UserNamenSuffix = suffix;
                        Model.UserLogNachImport.NeuerEintrag(u);
                        break;
                    }
                }
            }
        }
    }
}

using System;
using KonverterSchILDLogineoLMS.Model.Enums;
using KonverterSchILDLogineoLMS.Model.Utilities;

namespace KonverterSchILDLogineoLMS.Model
{
    /// <summary>
    /// Datenmodell für einen einzigen Eintrag im UserLog.
    /// Ein abgespeicherter Eintrag besitzt nunmehr gehashdete Felder und zusätzlich das Veraltet - Feld.
    /// </summary>
    public class UserLogModelEintrag
    {
        /// <summary>
        /// Leerer Konstuktor des UserLogModelEintrag. Notwendig für Serialisierung
        /// </summary>
        public UserLogModelEintrag() { }
        
        /// <summary>
        /// Konstruktor des UserLogModelEintrag.
        /// </summary>
        /// <param name="user">UserModel. Verpackt die Informationen des UserModels in ein UserLogModelEintrag</param>
        public UserLogModelEintrag(UserModel user)
        {
            // Blank values are stored as "" instead of a hash, so "" marks a missing value. Hashes
            // are taken from the untrimmed text, so surrounding spaces change the hash.
            HashName = user.AnzeigeName.Trim().Length > 0 ? Hashing.Hashwert(user.AnzeigeName) : "";
            HashID = user.IDImport.Trim().Length > 0 ? Hashing.Hashwert(user.IDImport) : "";
            HashUserName = user.UserName.Trim().Length > 0 ? Hashing.Hashwert(user.UserName) : "";
            // Only students carry class, stage and enrolment year. For other types they stay null
            // and 0.
            if (user is SchuelerModel schueler)
            {
                Klassenbezeichnung = schueler.Klassenbezeichnung;
                Stufenbezeichnung = schueler.Stufenbezeichnung;
                Einschulungsjahr = schueler.Einschulung;
            }
            Suffix = user.UserNamenSuffix;
            // Stores the full type name including namespace, so renaming or moving a class changes
            // the logged value.
            Type = user.GetType().ToString();
        }
        /// <summary>
        /// Gehashter Name des UserModels.
        /// </summary>
        public string HashName { get; set; }
        /// <summary>
        /// Gehashte ID des UserModels.
        /// </summary>
        public string HashID { get; set; }
        /// <summary>
        /// Gehashter Username des UserModels.
        /// </summary>
        public string HashUserName { get; set; }
        /// <summary>
        /// Klassenbezeichnung eines Schülers. Null sofern der Typ des User nicht Schueler ist.
        /// </summary>
        public string Klassenbezeichnung { get; set; }
        /// <summary>
        /// Stufenbezeichnung eines Schülers. Null sofern der Typ des User nicht Schueler ist.
        /// </summary>
        public string Stufenbezeichnung { get; set; }
        /// <summary>
        /// Einschulungsjahr eines Schülers. 0 sofern der Typ des User nicht Schueler ist.
        /// </summary>
        public int Einschulungsjahr { get; set; }
        ///<summary>
        /// Suffix des Users.
        /// </summary>
        public int Suffix { get; set; }
        /// <summary>
        /// Typ des UserModels.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Flag, ob der Nutzer als "veraltet" markiert wird. Nur markierte Nutzer gelten als veraltet.
        /// </summary>
        public bool Obsolete { get; set; }
    }
}

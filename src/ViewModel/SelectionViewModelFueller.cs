/*
 * Builds the list of choices for giving a meaning to import columns. For the ImportSpalten enum
 * type it returns a new list that pairs a German display label with an enum value, in the listed
 * order. For any other type it returns null.
 */
using System;
using System.Collections.Generic;
using KonverterSchILDLogineoLMS.Model.Enums;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    public class SelectionViewModelFueller
    {
        /// <summary>
        /// The result is typed object, so callers must cast it to
        /// List&lt;SelectionViewModel&lt;ImportSpalten&gt;&gt;. A fresh list is built on every
        /// call.
        /// </summary>
        public static object GeneriereSelectionViewModel(Type T)
        {
            if (T == typeof(ImportSpalten))
            {
                return new List<SelectionViewModel<ImportSpalten>>()
                {
                    new SelectionViewModel<ImportSpalten>("Vorname", ImportSpalten.Vorname),
                    new SelectionViewModel<ImportSpalten>("Nachname", ImportSpalten.Nachname),
                    new SelectionViewModel<ImportSpalten>("Klasse", ImportSpalten.Klasse),
                    new SelectionViewModel<ImportSpalten>("E-Mail", ImportSpalten.EMail),
                    new SelectionViewModel<ImportSpalten>("Gruppe/Kurs (Klassenweit)", ImportSpalten.GruppeKursKlasse),
                    new SelectionViewModel<ImportSpalten>("Gruppe/Kurs (Stufenweit)", ImportSpalten.GruppeKursStufe),
                    new SelectionViewModel<ImportSpalten>("Gruppe/Kurs (Schulweit)", ImportSpalten.GruppeKursSchule),
                    new SelectionViewModel<ImportSpalten>("Fremd-ID", ImportSpalten.ID),
                    new SelectionViewModel<ImportSpalten>("Nutzername", ImportSpalten.NutzerName),
                    new SelectionViewModel<ImportSpalten>("LehrerIn", ImportSpalten.LehrerIn)
                };
            }

            // Any Type other than ImportSpalten, including null, ends here.
            return null;
        }
    }
}

/*
 * Pairs a path string with a list of ImportDatumZuweisungsModel entries typed by ImportSpalten,
 * deriving from ModelBase.
 */
using KonverterSchILDLogineoLMS.Model.Enums;
using System.Collections.Generic;

namespace KonverterSchILDLogineoLMS.Model
{
    public class DateiModel : ModelBase
    {
        public string DateiPfad { get; set; }
        public List<ImportDatumZuweisungsModel<Enums.ImportSpalten>> Spalten { get; set; }
    }
}

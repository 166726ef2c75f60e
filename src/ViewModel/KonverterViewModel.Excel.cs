using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    public partial class KonverterViewModel
    {
        /// <summary>
        /// Liest das erste Tabellenblatt einer Excel-Datei (xlsx) ein. Jede Zeile wird mit dem Trennzeichen der Konfiguration
        /// zu einem String verbunden, sodass sie wie eine Zeile einer CSV-Datei weiterverarbeitet werden kann (Kopfzeile zuerst).
        /// </summary>
        /// <param name="DateiPfad">Pfad der Excel-Datei</param>
        /// <param name="Fortschritt">meldet den Fortschritt in Prozent (0 - 100)</param>
        /// <returns>Zeilen des Tabellenblatts</returns>
        string[] LeseExcelDatenEin(string DateiPfad, Action<int> Fortschritt)
        {
            List<string> Zeilen = new List<string>();
            Fortschritt(0);

            // FileShare.ReadWrite lets the file be read while another program still has it open
            // for writing.
            using (FileStream Datei = File.Open(DateiPfad, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader Tabelle = ExcelReaderFactory.CreateOpenXmlReader(Datei))
            {
                while (Tabelle.Read())
                {
                    string[] Zellen = new string[Tabelle.FieldCount];
                    for (int i = 0; i < Tabelle.FieldCount; i++)
                        Zellen[i] = Tabelle.GetValue(i)?.ToString() ?? "";

                    Zeilen.Add(string.Join(KonfigurationViewModel.KonfigurationModel.TrennzeichenCSV, Zellen));
                    // Math.Max avoids dividing by zero when RowCount is 0. Example: row 50 of 200
                    // reports 25.
                    Fortschritt(Zeilen.Count * 100 / Math.Max(Tabelle.RowCount, 1));
                }
            }

            return Zeilen.ToArray();
        }
    }
}

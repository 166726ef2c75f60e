using System;
using System.IO;
using System.Reflection;
using System.Windows;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.View;
using KonverterSchILDLogineoLMS.ViewModel;
using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;

namespace KonverterSchILDLogineoLMS
{
    /// <summary>
    /// Anwendung: kennt die Verzeichnisse neben dem Programm und startet das Hauptfenster
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Verzeichnis des Programms
        /// </summary>
        public static string AppVerzeichnis => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Verzeichnis der Konfiguration (Konfig.xml, Zeichenersetzen.csv, Lexikon.txt)
        /// </summary>
        public static string KonfigVerzeichnis => AppVerzeichnis + @"Konfiguration\";

        /// <summary>
        /// Verzeichnis des UserLogs
        /// </summary>
        public static string LogVerzeichnis => AppVerzeichnis + @"Log\";

        /// <summary>
        /// Verzeichnis der PDF-Vorlage (Vorlage.pdf)
        /// </summary>
        public static string VorlageVerzeichnis => AppVerzeichnis + @"Vorlage\";

        /// <summary>
        /// Version des Programms
        /// </summary>
        public static string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// Legt die Verzeichnisse an, setzt die Schriftauflösung für PDFsharp und öffnet das Hauptfenster
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            Directory.CreateDirectory(KonfigVerzeichnis);
            Directory.CreateDirectory(LogVerzeichnis);
            Directory.CreateDirectory(VorlageVerzeichnis);

            GlobalFontSettings.FontResolver = new FailsafeFontResolver();

            new KonverterView(new KonverterViewModel(new KonverterModel())).Show();
        }
    }
}

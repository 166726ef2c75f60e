/*
 * Collects users into one PdfDocument in four layouts and does the paging, while each user's own
 * methods draw its content. The paged layouts pass the current page to the user method, keep the
 * page it returns, and pass null for the first user of each sheet. GenerierePDFEinUserProSeite
 * makes its own document and returns null for an empty list; the others add to the given document,
 * create one if it is null, and return it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.ViewModel;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using QRCoder;

namespace KonverterSchILDLogineoLMS.Print
{
    /// <summary>
    /// Erzeugt ein PDF Dokument
    /// Entscheidet dabei anhand einer Liste von User Objekten,
    /// ob die User obj untereinander dargestellt werden oder
    /// eine ganze Seite für einen User bereitsgestellt werden sollen
    /// </summary>
    public static class PDFGenerator
    {

        /// <summary>
        /// Generiert aus einer Liste von User Objekten ein Dokument mit einer Seite pro User
        /// </summary>
        /// <param name="User">User Objekte mit zu druckenden Daten</param>
        public static PdfDocument GenerierePDFEinUserProSeite(List<UserModel> User, XImage PdfVorlage = null)
        {
            if(User.Count > 0)
            {
                PdfDocument result = new PdfDocument();

                for(int i = 0; i < User.Count; i++)
                {
                    User[i].GenerierePDFGanzeSeite(result, PdfVorlage);
                }

                return result;
            }

            return null;
        }

        public static PdfDocument GenerierePDFZweiUserProSeite(PdfDocument pdf, List<UserModel> User)
        {
            if (User.Count > 0)
            {
                if (pdf == null)
                {
                    pdf = new PdfDocument();
                }

                int UserBearbeitet = 0;
                PdfPage Seite = null;

                while (UserBearbeitet < User.Count)
                {
                    // The first user of a pair gets null and the second gets the page that was
                    // returned. Example: 5 users are handed over as 1-2, 3-4 and 5 alone.
                    for (int i = 0; i < 2 && UserBearbeitet < User.Count; i++)
                    {
                        Seite = User[UserBearbeitet].GenerierePDFHalbeSeite(pdf, Seite);
                        UserBearbeitet++;
                    }

                    Seite = null;
                }
            }

            return pdf;
        }

        public static PdfDocument GenerierePDFEtiketten(PdfDocument pdf, List<UserModel> User)
        {
            if(User.Count > 0)
            {
                if (pdf == null)
                {
                    pdf = new PdfDocument();
                }

                // Labels per page equal the grid size, for example 2 by 7 gives 14. i is passed as
                // the slot, so 30 users fill slots 0-13, 0-13 and 0-1.
                int ProSeite = KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlHorizontal * KonfigurationViewModel.KonfigurationModel.PDFEtikettenAnzahlVertikal;
                int UserBearbeitet = 0;
                PdfPage Seite = null;

                while(UserBearbeitet < User.Count)
                {
                    for(int i = 0; i < ProSeite && UserBearbeitet < User.Count; i++)
                    {
                        Seite = User[UserBearbeitet].GenerierePDFEtiketten(pdf, Seite, i);
                        UserBearbeitet++;
                    }

                    Seite = null;
                }
            }

            return pdf;
        }

        public static PdfDocument GenerierePDFListe(PdfDocument pdf, List<UserModel> User)
        {
            if (User.Count > 0)
            {
                if (pdf == null)
                {
                    pdf = new PdfDocument();
                }

                int UserBearbeitet = 0;
                int PageNr = 1;
                PdfPage Seite = null;

                while (UserBearbeitet < User.Count)
                {
                    for (int i = 0; i < 40 && UserBearbeitet < User.Count; i++)
                    {
                        // The last argument is the page count rounded up; 85 users give (85 + 39)
                        // / 40 = 3. PageNr counts from 1, and i is the row on the page.
                        Seite = User[UserBearbeitet].GenerierePDFListe(pdf, Seite, i, PageNr, (User.Count + 39) / 40);
                        UserBearbeitet++;
                    }
                    Seite = null;
                    PageNr++;
                }
            }

            return pdf;
        }

    }
}

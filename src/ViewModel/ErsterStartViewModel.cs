/*
 * Collects a school number and a school form in a modal dialog. OeffneDialog creates the window
 * bound to this object and blocks in ShowDialog until the save command closes it, after which the
 * caller reads Schulnummer and SchulForm. Both values are dependency properties read and written
 * through the dispatcher-safe helpers of the base class, so they can also be read from another
 * thread.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using KonverterSchILDLogineoLMS.View;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Dialog beim ersten Start: fragt Schulnummer und Schulform ab, aus denen die Standardkonfiguration erzeugt wird.
    /// </summary>
    public class ErsterStartViewModel : DependencyObjectBase
    {
        private StandardCommand _Speichern;

        private ErsterStartView _View = null;

        public ErsterStartViewModel()
        {
            _Speichern = new StandardCommand(OnSpeichern, null);
        }

        #region "Commands"
        public ICommand Speichern
        {
            get
            {
                return _Speichern;
            }
        }
        #endregion

        /// <summary>
        /// Defaults to 0, so if nothing is entered the school number stays 0.
        /// </summary>
        private static readonly DependencyProperty SchulnummerProperty = DependencyProperty.Register(nameof(Schulnummer), typeof(int), typeof(ErsterStartViewModel),
            new PropertyMetadata(0));

        /// <summary>
        /// Schulnummer der Schule
        /// </summary>
        public int Schulnummer
        {
            get { return (int)GetDispatcherSafe(SchulnummerProperty); }
            set { SetDispatcherSafe(SchulnummerProperty, value); }
        }

        private static readonly DependencyProperty SchulFormProperty = DependencyProperty.Register(nameof(SchulForm), typeof(SchulForm), typeof(ErsterStartViewModel),
            new PropertyMetadata(SchulForm.Grundschule));

        /// <summary>
        /// Schulform der Schule
        /// </summary>
        public SchulForm SchulForm
        {
            get { return (SchulForm)GetDispatcherSafe(SchulFormProperty); }
            set { SetDispatcherSafe(SchulFormProperty, value); }
        }

        /// <summary>
        /// Liste der wählbaren Schulformen
        /// </summary>
        public List<SelectionViewModel<SchulForm>> VerfuegbareSchulFormen
        {
            get
            {
                // A new list is built on every read, each entry pairing a display text with one
                // enum value.
                return new List<SelectionViewModel<SchulForm>>()
                {
                    new SelectionViewModel<SchulForm>("Grundschule", SchulForm.Grundschule),
                    new SelectionViewModel<SchulForm>("weiterführende Schule", SchulForm.WeiterführendeSchule),
                };
            }
        }

        public void OeffneDialog()
        {
            _View = new ErsterStartView(this);
            _View.ShowDialog();
        }

        #region "Event Handler"
        /// <summary>
        /// Saving only closes the window, because the bound properties already hold the input.
        /// _View is set by OeffneDialog, so this command works only while that dialog is open.
        /// </summary>
        private void OnSpeichern()
        {
            _View.Close();
        }
        #endregion
    }
}

/*
 * Drives a modal dialog for editing a list of entries, each pairing a label with a year-group
 * number. The caller constructs it with a window title, may fill Zuweisungen, and then calls
 * ShowDialog. After ShowDialog returns, the caller reads Gespeichert to learn whether the save
 * command closed the window. The commands add blank entries or remove entries by their ID, and
 * each entry takes its ID from a counter shared by all entries.
 */
using KonverterSchILDLogineoLMS.View;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    public class StufenbezeichnungsViewModel : DependencyObjectBase
    {
        private StandardCommand _Speichern;
        private StandardCommand _Abbrechen;
        private StandardCommand _NeuesElement;
        private StandardCommand _ElementLoeschen;

        /// <summary>
        /// Stays null until ShowDialog runs. The save and cancel handlers call Close on it, so they
        /// depend on ShowDialog having been called first.
        /// </summary>
        private StufenbezeichnungsView _View = null;
        private string Titel = null;

        public StufenbezeichnungsViewModel(string Titel)
        {
            this.Titel = Titel;
            Zuweisungen = new ObservableCollection<StufenbezeichnungsEintragViewModel>();
            _Speichern = new StandardCommand(OnSpeichern, null);
            _Abbrechen = new StandardCommand(OnAbbrechen, null);
            _NeuesElement = new StandardCommand(OnNeuesElement, null);
            // The handler goes in the second argument here because it takes the command parameter;
            // the other three commands pass a parameterless handler first.
            _ElementLoeschen = new StandardCommand(null, OnElementLoeschen);
            Gespeichert = false;
        }

        #region "Commands"
        /// <summary>
        /// Starts false and is set true only by the save command; cancel sets it back to false, and
        /// closing the window any other way leaves it unchanged.
        /// </summary>
        public bool Gespeichert { get; set; }

        public ICommand Speichern
        {
            get
            {
                return _Speichern;
            }
        }

        public ICommand Abbrechen
        {
            get
            {
                return _Abbrechen;
            }
        }

        public ICommand NeuesElement
        {
            get
            {
                return _NeuesElement;
            }
        }

        public ICommand ElementLoeschen
        {
            get
            {
                return _ElementLoeschen;
            }
        }
        #endregion

        public ObservableCollection<StufenbezeichnungsEintragViewModel> Zuweisungen { get; private set; }

        public void ShowDialog()
        {
            _View = new StufenbezeichnungsView(this);
            _View.Title = Titel;
            // Blocks until the window closes, so Gespeichert and Zuweisungen hold the dialog's
            // outcome when this returns.
            _View.ShowDialog();
        }

        #region "Event Handler"
        private void OnSpeichern()
        {
            Gespeichert = true;
            _View.Close();
        }

        private void OnAbbrechen()
        {
            Gespeichert = false;
            _View.Close();
        }

        /// <summary>
        /// Parameter must be a boxed int holding an entry ID; anything else makes the cast throw at
        /// the first comparison, while an empty list never reaches the cast.
        /// </summary>
        private void OnElementLoeschen(object Parameter)
        {
            for (int i = 0; i < Zuweisungen.Count; i++)
            {
                if (Zuweisungen[i].ID == (int)Parameter)
                {
                    Zuweisungen.RemoveAt(i);
                    // Steps back so the entry that shifted into slot i is checked too, which
                    // removes every entry with the ID. Example: for IDs [3,5,5] and parameter 5,
                    // the match at index 1 is removed, index 1 is checked again and also removed,
                    // leaving [3].
                    i--;
                }
            }
        }

        private void OnNeuesElement()
        {
            // New rows start with an empty label and year group 0, and take the next ID from the
            // shared counter.
            Zuweisungen.Add(new StufenbezeichnungsEintragViewModel("", 0));
        }
        #endregion

        public class StufenbezeichnungsEintragViewModel : DependencyObjectBase
        {
            /// <summary>
            /// Static, so one counter serves every entry: the first entry created gets ID 1, the
            /// next gets 2, and IDs are not reused after deletion.
            /// </summary>
            private static int _ID = 1;

            public StufenbezeichnungsEintragViewModel(string Bezeichnung, int JgSt)
            {
                Stufenbezeichnung = Bezeichnung;
                Jahrgangsstufe = JgSt;
                ID = _ID++;
            }

            private static readonly DependencyProperty StufenbezeichnungProperty = DependencyProperty.Register(nameof(Stufenbezeichnung), typeof(string), typeof(StufenbezeichnungsEintragViewModel),
                new PropertyMetadata("",OnStufenbezeichnungChanged, OnStufenbezeichnungCoerceValue));

            public string Stufenbezeichnung
            {
                get { return (string)GetDispatcherSafe(StufenbezeichnungProperty); }
                set { SetDispatcherSafe(StufenbezeichnungProperty, value); }
            }

            private static readonly DependencyProperty JahrgangsstufeProperty = DependencyProperty.Register(nameof(Jahrgangsstufe), typeof(int), typeof(StufenbezeichnungsEintragViewModel),
                new PropertyMetadata(0, OnJahrgangsstufeChanged));

            public int Jahrgangsstufe
            {
                get { return (int)GetDispatcherSafe(JahrgangsstufeProperty); }
                set { SetDispatcherSafe(JahrgangsstufeProperty, value); }
            }

            private static readonly DependencyProperty IDProperty = DependencyProperty.Register(nameof(ID), typeof(int), typeof(StufenbezeichnungsEintragViewModel),
                new PropertyMetadata(0));

            public int ID
            {
                get { return (int)GetDispatcherSafe(IDProperty); }
                set { SetDispatcherSafe(IDProperty, value); }
            }

            /// <summary>
            /// Runs before the value is stored: null becomes the empty string and anything else is
            /// converted with ToString and trimmed, so "  EF " is stored as "EF".
            /// </summary>
            private static object OnStufenbezeichnungCoerceValue(DependencyObject d, object baseValue)
            {
                String Rueckgabe = null;
                if (baseValue == null)
                    Rueckgabe = "";
                else
                    Rueckgabe = baseValue.ToString();

                return Rueckgabe.Trim();
            }

            private static void OnStufenbezeichnungChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                StufenbezeichnungsEintragViewModel Model = (StufenbezeichnungsEintragViewModel)d;
                Model.Stufenbezeichnung = (string)e.NewValue;
            }

            private static void OnJahrgangsstufeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                StufenbezeichnungsEintragViewModel Model = (StufenbezeichnungsEintragViewModel)d;
                Model.Jahrgangsstufe = (int)e.NewValue;
            }
        }
    }
}

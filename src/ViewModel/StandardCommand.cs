using System;
using System.Windows.Input;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Echtes Command für WPF (Klasse wird von allen Anwendungs-Commands als Grundlage verwendet
    /// </summary>
    class StandardCommand : ICommand
    {
        #region Felder

        /// <summary>Aktion, die ausgeführt werden soll</summary>
        private Action _Ausfuehren;

        /// <summary>Aktion, die ausgeführt werden soll (hat aber auch die Info, was der Button davor rumgibt)</summary>
        private Action<object> _AusfuehrenMitPars;

        /// <summary>Aktion, um zu schauen, ob es gerade möglich ist, das Command auszuführen</summary>
        private Func<bool> _KannAusfuehren;

        /// <summary>Ausführung freigegeben?</summary>
        private bool _Freigegeben;

        #endregion

        #region CTOR

        /// <summary>
        /// Mindestanforderung für ein Standard Command: was soll ausgeführt werden?
        /// </summary>
        /// <param name="Ausfuehren">Auszuführende Aktion</param>
        /// <param name="AusfuehrenMitPars">Auszuführende Aktion mit Parametern als Object</param>
        public StandardCommand(Action Ausfuehren, Action<object> AusfuehrenMitPars = null)
        {
            _Ausfuehren = Ausfuehren;
            _AusfuehrenMitPars = AusfuehrenMitPars;

            _Freigegeben = true;


            // Re-checks the test whenever WPF suggests a requery, so the cached state follows
            // _KannAusfuehren without polling in CanExecute.
            CommandManager.RequerySuggested += OnRequerySuggested;
        }

        /// <summary>
        /// Destruktor
        /// </summary>
        ~StandardCommand()
        {
            // Removes the handler from the static event once the command is collected.
            CommandManager.RequerySuggested -= OnRequerySuggested;
        }


        /// <summary>
        /// Normales Command mit einem Testmechanismus
        /// </summary>
        /// <param name="Ausfuehren">Auszuführende Aktion</param>
        /// <param name="KannAusfuehren">Testet die Freigabe der Ausführung</param>
        public StandardCommand(Action Ausfuehren, Func<bool> KannAusfuehren, 
            Action<object> AusfuehrenMitPars = null) : this(Ausfuehren, AusfuehrenMitPars)
        {
            _KannAusfuehren = KannAusfuehren;

            // Without a test delegate the command stays enabled. With one, the first state is read
            // here so CanExecute is right before the first requery.
            _Freigegeben = _KannAusfuehren?.Invoke() ?? _Freigegeben;

        }

        #endregion

        #region KannAusführenGeändert

        /// <summary>
        /// Methode wird aufgerufen, wenn sich die potentielle Ausführbarkeit des Commands
        /// geändert hat. Diese Abhandlung ist wesentlich effektiver, als die Prüfungen via 
        /// CommandManager.
        /// </summary>
        /// <param name="sender">CommandManager</param>
        /// <param name="e"></param>
        private void OnRequerySuggested(object sender, EventArgs e)
        {
            // Without a test delegate this is null, and the state never changes after
            // construction.
            bool? kannAusfuehren = _KannAusfuehren?.Invoke();
            //Wenn es die Möglichkeit gibt, das Command festzustellen
            if (kannAusfuehren.HasValue && kannAusfuehren.Value != _Freigegeben)
            {
                _Freigegeben = kannAusfuehren.Value;
                // Raised only when the state actually flips, so bound controls are not re-queried
                // on every requery.
                CanExecuteChanged?.Invoke(this, new EventArgs());
            }
        }
        #endregion

        #region Method Execute der Implementierung

        /// <summary>
        /// Auflistung aller Ereignishandler zur Potentialänderung
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Methode zur Prüfung ob wir die Methode ausführen dürfen
        /// Wenn dies undefiniert bleibt, darf sie ausgeführt werden
        /// </summary>
        /// <param name="parameter">Auf Effekte im Command hin zu prüfender Parameter</param>
        /// <returns>Freigabestatus</returns>
        public bool CanExecute(object parameter)
        {
            // Returns the cached state and ignores the parameter. The state changes only in
            // OnRequerySuggested.
            return _Freigegeben;
        }

        /// <summary>
        /// Implementierte Execute-Funktion des ICommand Interfaces
        /// </summary>
        /// <param name="parameter">übergebener Parameter bei Ausführung</param>
        public void Execute(object parameter)
        {
            // If both actions are set, both run, the parameterless one first.
            _Ausfuehren?.Invoke();
            _AusfuehrenMitPars?.Invoke(parameter);
        }

        #endregion
    }
}

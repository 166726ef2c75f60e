/*
 * Shows a list of user records in a modal dialog. The caller fills Datensaetze, then OeffneDialog
 * wraps each record in a matching view model and shows the window until the close command shuts
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.View;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Dialog, der eine Liste von Schüler- und Lehrerdatensätzen anzeigt
    /// </summary>
    public class UserdatensatzViewModel : DependencyObjectBase
    {
        private StandardCommand _Schliessen;

        private UserdatensatzView _View = null;

        public UserdatensatzViewModel()
        {
            Datensaetze = new List<UserModel>();
            _Schliessen = new StandardCommand(OnSchliessen, null);
        }

        #region "Commands"
        public ICommand Schliessen
        {
            get
            {
                return _Schliessen;
            }
        }
        #endregion

        /// <summary>
        /// Anzuzeigende Datensätze
        /// </summary>
        public List<UserModel> Datensaetze { get; set; }

        /// <summary>
        /// ViewModels der anzuzeigenden Datensätze (SchuelerViewModel bzw. LehrerViewModel)
        /// </summary>
        public List<DependencyObjectBase> Eintraege { get; private set; }

        public void OeffneDialog()
        {
            // Built before the view so the binding sees it, as Eintraege raises no change
            // notification. Every record that is not a SchuelerModel is cast to LehrerModel, so
            // another UserModel type throws InvalidCastException. Later changes to Datensaetze
            // appear only after reopening.
            Eintraege = Datensaetze.Select(d => d is SchuelerModel ? (DependencyObjectBase)new SchuelerViewModel((SchuelerModel)d) : new LehrerViewModel((LehrerModel)d)).ToList();
            _View = new UserdatensatzView(this);
            _View.ShowDialog();
        }

        #region "Event Handler"
        private void OnSchliessen()
        {
            _View.Close();
        }
        #endregion
    }
}

/*
 * Wraps a SchuelerModel for display. The constructor subscribes to the model's PropertyChanged
 * event and then calls that handler directly. That copies the name, first name, class, user name,
 * e-mail and class label into dependency properties once at creation, and again each time the
 * model raises the event.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    public class SchuelerViewModel : DependencyObjectBase
    {
        /// <summary>
        /// Holds the model whose values are mirrored; it is set once in the constructor and read on
        /// every refresh.
        /// </summary>
        private SchuelerModel _Schueler = null;

        public SchuelerViewModel(SchuelerModel Schueler)
        {
            _Schueler = Schueler;
            // A null Schueler throws here on subscription, before any property is filled.
            Schueler.PropertyChanged += OnSchuelerChanged;
            // The handler uses neither sender nor arguments, so calling it with nulls gives the
            // initial copy without waiting for a model change.
            OnSchuelerChanged(null, null);
        }

        #region "Query-Properties"
        /// <summary>
        /// Each property is registered with an empty-string default, which is the stored value
        /// until the first copy assigns it.
        /// </summary>
        private static readonly DependencyProperty NameImportProperty = DependencyProperty.Register(nameof(NameImport), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string NameImport
        {
            get { return (string)GetDispatcherSafe(NameImportProperty); }
            set { SetDispatcherSafe(NameImportProperty, value); }
        }

        private static readonly DependencyProperty VorNameImportProperty = DependencyProperty.Register(nameof(VorNameImport), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string VorNameImport
        {
            get { return (string)GetDispatcherSafe(VorNameImportProperty); }
            set { SetDispatcherSafe(VorNameImportProperty, value); }
        }

        private static readonly DependencyProperty KlasseImportProperty = DependencyProperty.Register(nameof(KlasseImport), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string KlasseImport
        {
            get { return (string)GetDispatcherSafe(KlasseImportProperty); }
            set { SetDispatcherSafe(KlasseImportProperty, value); }
        }

        private static readonly DependencyProperty GeburtsdatumImportProperty = DependencyProperty.Register(nameof(GeburtsdatumImport), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string GeburtsdatumImport
        {
            get { return (string)GetDispatcherSafe(GeburtsdatumImportProperty); }
            set { SetDispatcherSafe(GeburtsdatumImportProperty, value); }
        }

        private static readonly DependencyProperty UserNameProperty = DependencyProperty.Register(nameof(UserName), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string UserName
        {
            get { return (string)GetDispatcherSafe(UserNameProperty); }
            set { SetDispatcherSafe(UserNameProperty, value); }
        }

        private static readonly DependencyProperty EMailProperty = DependencyProperty.Register(nameof(EMail), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string EMail
        {
            get { return (string)GetDispatcherSafe(EMailProperty); }
            set { SetDispatcherSafe(EMailProperty, value); }
        }

        private static readonly DependencyProperty KlassenbezeichnungProperty = DependencyProperty.Register(nameof(Klassenbezeichnung), typeof(string), typeof(SchuelerViewModel),
            new PropertyMetadata(""));

        public string Klassenbezeichnung
        {
            get { return (string)GetDispatcherSafe(KlassenbezeichnungProperty); }
            set { SetDispatcherSafe(KlassenbezeichnungProperty, value); }
        }
        #endregion

        #region "Event-Handler"
        /// <summary>
        /// Reassigns every mirrored property on each event rather than only the one named in the
        /// event arguments, so one notification always brings the whole set up to date.
        /// </summary>
        private void OnSchuelerChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NameImport = _Schueler.NachNameImport;
            VorNameImport = _Schueler.VorNameImport;
            KlasseImport = _Schueler.KlasseImport;
            UserName = _Schueler.UserName;
            EMail = _Schueler.EMail;
            // The class label is copied next to the raw imported class value, and each is kept as
            // its own property.
            Klassenbezeichnung = _Schueler.Klassenbezeichnung;
        }
        #endregion
    }
}

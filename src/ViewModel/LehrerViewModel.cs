/*
 * Wraps a LehrerModel for display. The constructor subscribes to the model's PropertyChanged event
 * and then runs the same handler once. That copies the name, first name, user name and e-mail into
 * dependency properties when the object is created, and again after every change the model
 * reports.
 */
using System.Windows;
using KonverterSchILDLogineoLMS.Model;
using KonverterSchILDLogineoLMS.ViewModel;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    public class LehrerViewModel : DependencyObjectBase
    {
        /// <summary>
        /// Holds the model whose values are mirrored; it is assigned once, in the constructor.
        /// </summary>
        private LehrerModel _Lehrer = null;

        public LehrerViewModel(LehrerModel Lehrer)
        {
            _Lehrer = Lehrer;
            // A null Lehrer throws here on subscription, because the handler is attached to the
            // argument itself.
            Lehrer.PropertyChanged += OnLehrerChanged;
            // The handler ignores sender and arguments, so passing nulls is enough to fill the
            // properties before the model reports its first change.
            OnLehrerChanged(null, null);
        }

        #region "Query-Properties"
        /// <summary>
        /// Registered with an empty-string default, which is the stored value until something is
        /// assigned.
        /// </summary>
        private static readonly DependencyProperty NameImportProperty = DependencyProperty.Register(nameof(NameImport), typeof(string), typeof(LehrerViewModel),
            new PropertyMetadata(""));

        public string NameImport
        {
            get { return (string)GetDispatcherSafe(NameImportProperty); }
            set { SetDispatcherSafe(NameImportProperty, value); }
        }

        private static readonly DependencyProperty VorNameImportProperty = DependencyProperty.Register(nameof(VorNameImport), typeof(string), typeof(LehrerViewModel),
            new PropertyMetadata(""));

        public string VorNameImport
        {
            get { return (string)GetDispatcherSafe(VorNameImportProperty); }
            set { SetDispatcherSafe(VorNameImportProperty, value); }
        }

        private static readonly DependencyProperty GeburtsdatumImportProperty = DependencyProperty.Register(nameof(GeburtsdatumImport), typeof(string), typeof(LehrerViewModel),
            new PropertyMetadata(""));

        public string GeburtsdatumImport
        {
            get { return (string)GetDispatcherSafe(GeburtsdatumImportProperty); }
            set { SetDispatcherSafe(GeburtsdatumImportProperty, value); }
        }

        private static readonly DependencyProperty UserNameProperty = DependencyProperty.Register(nameof(UserName), typeof(string), typeof(LehrerViewModel),
            new PropertyMetadata(""));

        public string UserName
        {
            get { return (string)GetDispatcherSafe(UserNameProperty); }
            set { SetDispatcherSafe(UserNameProperty, value); }
        }

        private static readonly DependencyProperty EMailProperty = DependencyProperty.Register(nameof(EMail), typeof(string), typeof(LehrerViewModel),
            new PropertyMetadata(""));

        public string EMail
        {
            get { return (string)GetDispatcherSafe(EMailProperty); }
            set { SetDispatcherSafe(EMailProperty, value); }
        }
        #endregion

        #region "Event-Handler"
        /// <summary>
        /// Copies every mirrored value on each notification, whatever property name the event
        /// carries, so one model change refreshes the whole set.
        /// </summary>
        private void OnLehrerChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            NameImport = _Lehrer.NachNameImport;
            VorNameImport = _Lehrer.VorNameImport;
            UserName = _Lehrer.UserName;
            EMail = _Lehrer.EMail;
        }
        #endregion
    }
}

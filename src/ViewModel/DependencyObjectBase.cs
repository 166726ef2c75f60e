using System.ComponentModel;
using System.Windows;

namespace KonverterSchILDLogineoLMS.ViewModel
{
    /// <summary>
    /// Grundlage aller ViewModels: Dependency Properties, die von jedem Thread aus gelesen und geschrieben werden können,
    /// und Meldungen über geänderte einfache Eigenschaften
    /// </summary>
    public abstract class DependencyObjectBase : DependencyObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Wird ausgelöst, wenn sich eine einfache Eigenschaft geändert hat
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Liest den Wert einer Dependency Property im Thread des Dispatchers dieses Objekts
        /// </summary>
        /// <param name="Eigenschaft">zu lesende Dependency Property</param>
        /// <returns>Wert der Eigenschaft</returns>
        protected object GetDispatcherSafe(DependencyProperty Eigenschaft)
        {
            // CheckAccess is true on the thread that owns this object, and then the value is read
            // directly.
            if (CheckAccess())
                return GetValue(Eigenschaft);

            // From any other thread, Invoke blocks the caller until the dispatcher thread has read
            // the value.
            return Dispatcher.Invoke(() => GetValue(Eigenschaft));
        }

        /// <summary>
        /// Schreibt den Wert einer Dependency Property im Thread des Dispatchers dieses Objekts
        /// </summary>
        /// <param name="Eigenschaft">zu schreibende Dependency Property</param>
        /// <param name="Wert">neuer Wert</param>
        protected void SetDispatcherSafe(DependencyProperty Eigenschaft, object Wert)
        {
            // Invoke is synchronous, so the value is already set when this method returns,
            // whatever the calling thread.
            if (CheckAccess())
                SetValue(Eigenschaft, Wert);
            else
                Dispatcher.Invoke(() => SetValue(Eigenschaft, Wert));
        }

        /// <summary>
        /// Meldet die Änderung einer einfachen Eigenschaft
        /// </summary>
        /// <param name="Eigenschaft">Name der geänderten Eigenschaft</param>
        protected void PropertyHasChanged(string Eigenschaft)
        {
            // With no subscribers, nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Eigenschaft));
        }
    }
}

using System.ComponentModel;

namespace KonverterSchILDLogineoLMS.Model
{
    /// <summary>
    /// Grundlage aller Modelle: meldet die Änderung einer Eigenschaft an die Beobachter (z.B. ViewModels)
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Wird ausgelöst, wenn sich eine Eigenschaft geändert hat
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Meldet die Änderung einer Eigenschaft
        /// </summary>
        /// <param name="Eigenschaft">Name der geänderten Eigenschaft</param>
        protected void PropertyHasChanged(string Eigenschaft)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Eigenschaft));
        }
    }
}

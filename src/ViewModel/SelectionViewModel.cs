/*
 * Wraps any data object together with its display text, so that a list showing items through
 * ToString displays AnzeigeText while the selected item still carries DatenObjekt.
 */
namespace KonverterSchILDLogineoLMS.ViewModel
{
    public class SelectionViewModel<T>
    {
        #region Konstruktor

        /// <summary>
        /// Both values are stored unchecked, so either may be null.
        /// </summary>
        public SelectionViewModel(string Display, T Data)
        {
            AnzeigeText = Display;
            DatenObjekt = Data;
        }

        #endregion

        #region Eigenschaftsattribute

        #region AnzeigeText

        /// <summary>
        /// Anzuzeigender Text
        /// </summary>
        public string AnzeigeText { get; set; }

        #endregion

        #region DatenObjekt
        
        /// <summary>
        /// Datenobjekt
        /// </summary>
        public T DatenObjekt { get; set; }

        #endregion

        #endregion

        #region Methoden

        #region ToString

        /// <summary>
        /// Liefert den anzuzeigenden Text
        /// </summary>
        /// <returns>Anzeigetext</returns>
        public override string ToString()
        {
            // Returns the stored text unchanged, including null if Display was null.
            return AnzeigeText;
        }

        #endregion

        #endregion
    }

}

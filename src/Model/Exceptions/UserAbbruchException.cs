/*
 * Provides a distinct exception type with no added state, so it can be caught apart from other
 * exceptions. Its only constructor takes no parameters.
 */
using System;

namespace KonverterSchILDLogineoLMS.Model.Exceptions {
  public class UserAbbruchException : Exception
  {
    #region Klassenvariablen
    #endregion Klassenvariablen

    #region Properties
    #endregion Properties

    #region Konstruktoren
    public UserAbbruchException() : base()
    {
    } // Konstruktor()
    #endregion Konstruktoren

    #region Methoden
    #endregion Methoden
  }
}

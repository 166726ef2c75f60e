/*
 * Converts between a nullable bool and a WPF Visibility for data binding in both directions. The
 * Invert property decides which bool value makes the element visible.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace KonverterSchILDLogineoLMS.Konverter
{
  public class NullableBoolToVisibilityKonverter : IValueConverter
  {
    #region Klassenvariablen
    #endregion Klassenvariablen

    #region Properties
    public bool Invert {get;set;} = false;
    #endregion Properties

    #region Konstruktoren
    #endregion Konstruktoren

    #region Methoden
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The cast accepts null or a boxed bool and throws InvalidCastException for any other type.
      bool? VisibilityValue = (bool?)value;
      // Null always collapses. With Invert false, true shows and false collapses; with Invert
      // true, false shows and true collapses.
      if(VisibilityValue.HasValue && VisibilityValue.Value != Invert)
        return System.Windows.Visibility.Visible;
      else
        return System.Windows.Visibility.Collapsed;
    } // Convert()


    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      Visibility Sichtbarkeit = (Visibility)value;
      bool? VisibilityValue = default;

      // This never returns null: Visible gives !Invert, while Hidden and Collapsed both give
      // Invert.
      if(Sichtbarkeit == Visibility.Visible)
        VisibilityValue = !Invert;
      else
        VisibilityValue = Invert;

      return VisibilityValue;
    } // ConvertBack()
    #endregion Methoden
  }
}

/*
 * Lists six named text encoding choices; ASCII is the zero default.
 */
namespace KonverterSchILDLogineoLMS.Model.Enums {
  public enum Kodierung
  {
    ASCII,
    ANSI,
    UTF7,
    UTF8,
    UTF32,
    Unicode
  } // enum Kodierung
}

/*
 * Distinguishes two school-form values; Grundschule is the zero default.
 */
namespace KonverterSchILDLogineoLMS.ViewModel {
  public enum SchulForm
  {
    Grundschule,
    WeiterführendeSchule
  } // enum SchulForm
}

/*
 * Defines four named options for how e-mail addresses are generated.
 */
namespace KonverterSchILDLogineoLMS.Model.Enums {
  public enum EMailGenerierung
  {
    SchulNrLogineo,
    SchulNrNRW,
    ManuelleSubdomain,
    ManuelleDomain
  } // enum EMailGenerierung
}

/*
 * Lists four password policy choices; Manuell is the zero default.
 */
namespace KonverterSchILDLogineoLMS.Model.Enums {
  public enum PasswortRichtlinie
  {
    Manuell,
    ZufallNormal,
    ZufallKomplex,
    LexikalischZweiZiffern
  } // enum PasswortRichtlinie
}

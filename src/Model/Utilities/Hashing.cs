/*
 * Two static helpers hash text from its UTF-8 bytes. One returns an MD5 digest as a hex string;
 * the other returns a 32-bit sum of the bytes read as four-byte words.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace KonverterSchILDLogineoLMS.Model.Utilities {
  public class Hashing
  {
    #region Klassenvariablen
    /// <summary>
    /// One MD5 instance is created once and shared by every call to Hashwert.
    /// </summary>
    private static MD5 _MD5 = MD5.Create();
    #endregion Klassenvariablen

    #region Properties
    #endregion Properties

    #region Konstruktoren
    #endregion Konstruktoren

    #region Methoden
    public static String Hashwert(String Text)
    {
      Byte[] bytes = Encoding.UTF8.GetBytes(Text);
      Byte[] hashBytes = _MD5.ComputeHash(bytes);
      // BitConverter yields uppercase pairs such as "0A-FF", so dropping the dashes leaves 32 hex
      // characters for the 16-byte digest.
      return BitConverter.ToString(hashBytes).Replace("-", "");
    } // string Hashwert(string Text)


    public static UInt32 HashwertInt(String Text)
    {
      Byte[] encoded = Encoding.UTF8.GetBytes(Text);
      // Empty text skips the loop and returns 0.
      UInt32 Ret = 0;

      // Sicherstellen, dass die Länge ein Doppelwort ergibt
      for(int i = 0; i < encoded.Length; i += 4)
      {
        Byte[] bytes = new byte [4];
        for(int i1 = 0; i1 < 4; i1++)
          if(i + i1 < encoded.Length)
            bytes[i1] = encoded[i1 + i];

        // Each chunk is read in machine byte order, and the last chunk is zero-padded. For "abcde"
        // on little-endian hardware, this gives 0x64636261 + 0x65 = 0x646362C6. Sums wrap in the
        // default unchecked context.
        Ret += BitConverter.ToUInt32(bytes, 0);
      }

      return Ret;
    } // UInt32 HashwertInt(string Text)
    #endregion Methoden
  }
}

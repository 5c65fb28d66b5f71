/*
 * Converts a SID string such as S-1-7-10-300 into binary: a revision byte, the subauthority count,
 * a six-byte big-endian authority, then four little-endian bytes per subauthority.
 */
namespace Obnevio.RepositoryAccess;

using System.Linq;

internal class SidFormatter
{
  public static byte[] StringToByte(string stringSid)
  {
    string[] strArray = stringSid.Split('-');
    if (strArray[0] != "S" || strArray[1] != "1")
      throw new System.ArgumentException("invalid sid");

    ulong num = ulong.Parse(strArray[2]);
    uint[] rids = strArray
      .Skip(3)
      .Select(uint.Parse)
      .ToArray();

    // Eight header bytes plus four per subauthority, so the example gives 8 + 2*4 = 16 bytes and
    // sid[1] = 2.
    byte[] sid = new byte[8 + 4 * rids.Length];
    sid[0] = 1;
    sid[1] = (byte)(strArray.Length - 3);
    ToBigEndian(num, sid);

    int offset = 8;
    for (int i = 0; i < rids.Length; ++i)
      ToLittleEndian(rids[i], sid, offset + (i * 4));
    return sid;
  }

  // for integer, byte should follow little endian
  private static void ToLittleEndian(uint val, byte[] sid, int offset)
  {
    for (int i = offset; i < offset + 4; ++i)
    {
      sid[i] = (byte)val;
      val >>= 8;
    }
  }

  // for identifierAuthority, byte should follow biger endian
  private static void ToBigEndian(ulong val, byte[] sid)
  {
    // Only the low six bytes of the authority are written, filling sid[7] down to sid[2].
    for (int i = 0; i < 6; ++i)
    {
      sid[7 - i] = (byte)val;
      val >>= 8;
    }
  }
}

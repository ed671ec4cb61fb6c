/*
 * Returns a random unsigned value below the given bound, using one shared System.Random.
 */
using System;

namespace LanviVia
{
  internal class CRandom
  {
    public static UInt32 NextUint(UInt32 aMaxExclusive)
    {
      return (UInt32)instance.Next((Int32)aMaxExclusive);
    }

    public static System.Random instance = new System.Random();
  }
}

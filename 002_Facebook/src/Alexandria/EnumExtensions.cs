/*
 * Returns true when the two enum values share any set bit, after converting both to Int32.
 */
using System;
using System.Globalization;

namespace Alexandria
{
  public static class EnumExtensions
  {
    public static bool IsFlagSet(this Enum e, Enum flag)
    {
      return (((IConvertible)e).ToInt32(CultureInfo.InvariantCulture) & ((IConvertible)flag).ToInt32(CultureInfo.InvariantCulture)) != 0;
    }
  }
}

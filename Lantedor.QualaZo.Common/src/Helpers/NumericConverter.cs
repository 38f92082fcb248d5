/*
 * Parses strings into numbers using the invariant culture and returns a default supplied by the
 * caller instead of throwing when the input is null, empty or unparseable. The extension class
 * forwards to the same methods, with zero as the default for every type.
 */
using System;
using System.Globalization;

namespace Lantedor.QualaZo.Common.Helpers
{
  public class NumericConverter
  {
    public static byte ToByte(string input, byte defaultValue = 0)
    {
      if (String.IsNullOrEmpty(input))
        return defaultValue;

      try
      {
        // Any conversion failure returns the default, including overflow: "256" for a byte gives
        // defaultValue.
        return Convert.ToByte(input, CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }

    public static double ToDouble(string input, double defaultValue)
    {
      if (String.IsNullOrEmpty(input))
        return defaultValue;

      try
      {
        // The invariant culture makes '.' the decimal separator whatever the machine's culture is,
        // so "1.5" parses as 1.5.
        return Convert.ToDouble(input, CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }

    public static float ToFloat(string input, float defaultValue)
    {
      if (String.IsNullOrEmpty(input))
        return defaultValue;

      try
      {
        return Convert.ToSingle(input, CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }

    public static int ToInt(string input, int defaultValue = 0)
    {
      if (string.IsNullOrEmpty(input))
        return defaultValue;

      try
      {
        return Convert.ToInt32(input, CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Returns long so that the whole uint range fits. Negative input such as "-1" overflows uint
    /// and yields the default.
    /// </summary>
    public static long ToUInt32(string input, long defaultValue)
    {
      if (String.IsNullOrEmpty(input))
        return defaultValue;

      try
      {
        return Convert.ToUInt32(input, CultureInfo.InvariantCulture);
      }
      catch (Exception)
      {
        return defaultValue;
      }
    }
  }

  /// <summary>
  /// The NumericConverter parsing called on the text itself; zero by default.
  /// </summary>
  public static class NumericConverterExtensions
  {
    public static byte ToByte(this string input, byte defaultValue = 0)
    {
      return NumericConverter.ToByte(input, defaultValue);
    }

    public static double ToDouble(this string input, double defaultValue = 0)
    {
      return NumericConverter.ToDouble(input, defaultValue);
    }

    public static float ToFloat(this string input, float defaultValue = 0)
    {
      return NumericConverter.ToFloat(input, defaultValue);
    }

    public static int ToInt(this string input, int defaultValue = 0)
    {
      return NumericConverter.ToInt(input, defaultValue);
    }
  }
}

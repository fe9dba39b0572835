using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads colours written as hex strings.
/// </summary>
public static class ColorConverter
{
    /// <summary>
    /// Takes six hex digits (red, green, blue), with or without a "0x" or "#" prefix, so
    /// "0xFEECCC", "#FEECCC" and "FEECCC" give the same opaque colour.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty).Replace("#", string.Empty);

        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

        return new Color(r / 255f, g / 255f, b / 255f, 1f);
    }
}

/*
 * Turns a six-digit RGB hex string into an opaque Color32, with an optional "#" or "0x" prefix.
 * The input is first checked by IsHexColorValid, which looks only at length and prefix.
 */
using System;
using UnityEngine;

public static class ColorHelper {

	public static Color32 HexToColor(string hex)
	{
		// Invalid input throws instead of returning a default colour, so callers must validate
		// first or catch the exception.
		if(!IsHexColorValid(hex))
		{
            throw new InvalidOperationException("Invalid hex");
		}

    	if (hex.StartsWith ("#")) 
		{
			hex = hex.Remove (0, 1);
		}
		else if (hex.StartsWith ("0x"))
		{
			hex = hex.Remove (0, 2);
		}

		var style = System.Globalization.NumberStyles.HexNumber;

		// Each channel is two hex digits. For example, "FF8000" gives R=255, G=128, B=0, and alpha
		// is always 255.
		byte hexR = byte.Parse(hex.Substring(0, 2), style);
		byte hexG = byte.Parse(hex.Substring(2, 2), style);
		byte hexB = byte.Parse(hex.Substring(4, 2), style);

		return new Color32(hexR, hexG, hexB, 255);
	}

	/// <summary>
	/// Only emptiness, length and prefix are checked here, not the digits themselves. A character
	/// that is not a hex digit makes byte.Parse throw FormatException.
	/// </summary>
	public static bool IsHexColorValid(string hex) {
		return (!string.IsNullOrEmpty(hex) && (hex.Length == 6 
											   || (hex.StartsWith("#") && hex.Length == 7) 
				                               || (hex.StartsWith("0x") && hex.Length == 8)));
	}
}

/*
 * Returns fixed values: "-1" as the bundle version and empty strings for both identifiers.
 */
using UnityEngine;

public class GeniusUtils
{
	public static string GetBundleVersion()
	{
		return "-1";
	}

	public static string GetAdvertisingIdentifier()
	{
		return string.Empty;
	}

	public static string GetVendorIdentifier()
	{
		return string.Empty;
	}
}

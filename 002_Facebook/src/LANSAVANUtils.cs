/*
 * Classifies the screen by aspect ratio, reads the device locale and app version, and returns a
 * device token. GetAspectValue computes the ratio for the current orientation, rounded to one
 * decimal. GetCameraAspect, IsIpad, IsIPhone4, IsSquareish and IsIphone5 each recompute it on
 * every call, so their results follow the current orientation and resolution. On Android the
 * locale and version come from static calls on a Java class. On other platforms they fall back to
 * fixed strings, except that the iOS version comes from GeniusUtils.
 */
using UnityEngine;
using System;


public class LANSAVANUtils
{
	public enum CameraAspect{
		IPHONE5,
		IPAD,
		IPHONE4
	}

	public static  CameraAspect GetCameraAspect()
	{
		float value = GetAspectValue();
		// Because of the rounding, 4:3 (1.333) becomes 1.3 and 3:2 stays 1.5; anything else, such
		// as 16:9 at 1.8, falls through to IPHONE5.
		if(Mathf.Approximately(value, 1.3f))
		{
			return CameraAspect.IPAD;
		}
		else if(Mathf.Approximately(value, 1.5f))
		{
			return CameraAspect.IPHONE4;
		}
		else
		{
			return CameraAspect.IPHONE5;
		}
	}

	public static bool IsIpad()
	{
		return GetCameraAspect() == CameraAspect.IPAD;
	}

	public static bool IsIPhone4()
	{
		return GetCameraAspect() == CameraAspect.IPHONE4;
	}

	public static bool IsSquareish()
	{
		// The check is true at 1.5 or below, so both the 1.3 and 1.5 classes count, while 1.6 or
		// 1.7 do not.
		if( GetAspectValue() <= 1.5+Mathf.Epsilon)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public static bool IsIphone5()
	{
		float value = GetAspectValue();
		// Only rounded values of 1.8 and up pass, so a ratio rounding to 1.6 or 1.7 is neither
		// squareish nor Iphone5 here, though GetCameraAspect reports it as IPHONE5.
		if(value >= 1.76)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private static float GetAspectValue()
	{
		float aspect;
		// Both portrait orientations divide height by width; every other orientation divides width
		// by height.
		if(Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
		{
			aspect = ((float)Screen.height) / ((float)Screen.width);
		}else
		{
			aspect = ((float)Screen.width) / ((float)Screen.height);
		}

		// For example, 1920 / 1080 = 1.777… is returned as 1.8.
		return (float)Math.Round(aspect, 1);;
	}

	public static string GetPhoneLocale()
	{
		// Only Android asks the platform; iOS and every other platform fall through to en_US.
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			AndroidJavaClass jc = new AndroidJavaClass("se.meldenix.wordgenius.util.WordBrainUtils");
			string locale = jc.CallStatic<string>("getLocale");
			return locale;
		case RuntimePlatform.IPhonePlayer:
				break;
		default:
				break;
		}

		return "en_US";
	}

	public static string GetVersion()
	{
		// Android reads the version from the Java class, iOS returns GeniusUtils' "-1", and any
		// other platform returns "1.0".
		switch (Application.platform)
		{
		case RuntimePlatform.Android: 
			AndroidJavaClass jc = new AndroidJavaClass("se.meldenix.wordgenius.util.WordBrainUtils");
			string version = jc.CallStatic<string>("getVersion");
			return version;
		case RuntimePlatform.IPhonePlayer:
			return GeniusUtils.GetBundleVersion();
		default:
			break;
		}
		return "1.0";
	}

	public static string GetDeviceToken()
	{
		return String.Empty;
	}
}

/*
 * Extension helpers for calling bool callbacks, setting alpha on UI graphics, converting Unix
 * time, activating GameObjects through an optional CustomActivator, and getting or adding a
 * component.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fenlera {
public static class ActionExtensions {
	/// <summary>
	/// A null callback is skipped instead of throwing.
	/// </summary>
	public static void InvokeTrue(this Action<bool> callback) {
		if(callback != null) {
			callback(true);
		}
	}
	
	public static void InvokeFalse(this Action<bool> callback) {
		if(callback != null) {
			callback(false);
		}
	}
}
}

public static class ImageExtensions
{
	/// <summary>
	/// Color is a struct returned by value, so the copy is changed and then written back. Setting
	/// image.color.a directly would not compile.
	/// </summary>
	public static void SetAlpha(this Graphic image, float alpha)
	{
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}

	/// <summary>
	/// For a RawImage or Image argument, these overloads are chosen over the Graphic one; the
	/// result is the same.
	/// </summary>
	public static void SetAlpha(this RawImage image, float alpha)
	{
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}

	public static void SetAlpha(this Image image, float alpha)
	{
		var color = image.color;
		color.a = alpha;
		image.color = color;
	}
}

namespace Fenlera {
	public static class DateTimeExtensions {
		/// <summary>
		/// Reads the input as milliseconds since 1970-01-01, then adds the offset that
		/// TimeZone.CurrentTimeZone gives for that value.
		/// </summary>
		public static DateTime ToDateTimeFromUnix(this long unixTime) {
			var defaultTimeStamp = new DateTime(1970, 1, 1, 0, 0, 0);
			var dateTimeUnix = defaultTimeStamp.AddMilliseconds(unixTime);
			var utcOffsetTime = dateTimeUnix.GetUtcOffset();
			return dateTimeUnix.Add(utcOffsetTime);
		}

		public static DateTime ToDateTimeFromUnixUtc(this long unixTime) {
			var defaultTimeStamp = new DateTime(1970, 1, 1, 0, 0, 0);
			var dateTimeUnix = defaultTimeStamp.AddMilliseconds(unixTime);
			return dateTimeUnix;
		}

		/// <summary>
		/// Returns seconds, not milliseconds, rounded by Convert.ToInt64; for example, 1.6 seconds
		/// after the epoch gives 2. The subtraction compares raw ticks, so the input is read as if
		/// it were UTC.
		/// </summary>
		public static long ToUnixTime(this DateTime date) {
			var jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			var ts = date - jan1970;
			return Convert.ToInt64(ts.TotalSeconds);
		}

		public static TimeSpan GetUtcOffset(this DateTime utcDateTime) {
			return TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime);
		}
	}
	
	public static class GameObjectExtensions {
		public static void CustomActivate(this GameObject gameObject, 
                                          bool activate, 
                                          float? delay = null, 
                                          Action callback = null) {
			// When a CustomActivator is present, showing and hiding go through it. Without one,
			// the change is immediate, delay is ignored and the callback runs synchronously.
			var activator = gameObject.GetComponent<CustomActivator>();

			if(activator != null) {
				if(activate) {
					// The object is activated before Show, so the activator can run its show while
					// active.
					gameObject.SetActive(true);
					activator.Show(delay, callback);
                    
				} else {
					// Deactivation waits until the activator's hide finishes, then the caller's
					// callback runs.
					activator.Hide(delay, () => {
                        gameObject.SetActive(false);
					    if(callback != null) {
					        callback();
					    }
                    });
				}
			} else {
				if(activate) {
					gameObject.SetActive(true);
					if(callback != null) {
    			        callback();
					}
				} else {
					gameObject.SetActive(false);
					if(callback != null) {
	  			        callback();
					}
				}
			}
		}

		public static bool IsActivated(this GameObject g) {
			
			var activator = g.GetComponent<CustomActivator>();

			if(activator != null) {
				// When an activator exists, its isActive flag is used instead of the hierarchy
				// state.
				return activator.isActive;
			} else {
				return g.activeInHierarchy;
			}
		}
		
		/// <summary>
		/// Returns the existing component of type T, adding one only when none is found.
		/// </summary>
		public static T GetAddComponent<T>(this GameObject g) where T : Component
		{
			T comp = g.GetComponent<T>();

			if (comp == null)
			{
				comp = g.AddComponent<T>();
			}

			return comp;
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;


namespace Fenlera
{
	/**
	 * @description			This is the social manager, to manage stuff like Facebook.  Can be used in native plugin too.
	 *                      The project has to create this class and implement these methods.
	 * @created				Aug 23, 2016
	 **/
	public abstract class SocialManager : Singleton<SocialManager>
	{
		#region iOS Sharing
		// twitter share
		[DllImport("__Internal")]
		private static extern bool _IsTwitterAvailable();
		[DllImport("__Internal")]
		private static extern void _TwitterShare( string initialText, string screenshotPath, string url, string gameObjectName, string callbackMethod);

		// sms share
		[DllImport("__Internal")]
		private static extern void _SMSShare( string message, string path, string gameObjectName, string callbackMethod);
		[DllImport("__Internal")]
		private static extern bool _IsSMSAvailable();

		// email share
		[DllImport("__Internal")]
		private static extern void _EmailShare( string recipient, string header, string body, string imagePath, string gameObjectName, string callbackMethod);
		[DllImport("__Internal")]
		private static extern bool _IsEmailAvailable();

		[DllImport("__Internal")]
		private static extern void _ShareTextAndImage( string message, string path, string gameObjectName, string callbackMethod);
		#endregion

	
		private Action<bool> callback = null;
		private bool? isTwitterAvailable = null;
		private bool? isSMSAvailable = null;
		private bool? isEmailAvailable = null;

		#region Abstract Methods
		public abstract void OpenAppStorePage();		// open app store page for shortage

		// these are facebook scope permissions the game wants to ask players
		// game developer should create this class to implement this
		protected abstract List<string> GetFacebookPermissions();
		#endregion

		#region Twitter Functions
		public virtual void TwitterShare( string message, Action<bool> callback, string imagePath = null, string url = null)
		{
			#if UNITY_EDITOR
			// Do nothing
			#elif UNITY_IPHONE
			_TwitterShare( message, imagePath, url, gameObject.name, "SocialShareDone");
			#elif UNITY_ANDROID
			using (AndroidJavaClass utilsActivity = new AndroidJavaClass("se.meldenix.twitter.TwitterShareActivity"))
			{
				utilsActivity.CallStatic("share", message, imagePath, url, gameObject.name, "SocialShareDone");
			}
			#endif

			this.callback = callback;
		}

		public virtual bool IsTwitterAvailable()
		{
			Debug.Log("Checking twitter");
			#if UNITY_EDITOR || mpa
			return false;
			#elif UNITY_IPHONE
			{
				return false;
			}
			#elif UNITY_ANDROID
			{
				if( isTwitterAvailable == null)
				{
					isTwitterAvailable = false;

					using (AndroidJavaClass twitter = new AndroidJavaClass("se.meldenix.twitter.TwitterShareActivity"))
					{
						bool available = twitter.CallStatic<bool>("isTwitterAvailable");

						if( available)
							isTwitterAvailable = true;
					}
				}
			}
			#else
			return false;
			#endif

			return isTwitterAvailable.Value;
		}
		#endregion

		#region SMS Functions
		public virtual void SMSShare( string message, Action<bool> callback, string imagePath = null)
		{
			#if UNITY_EDITOR
			// Do nothing
			#elif UNITY_IPHONE
			_SMSShare( message, imagePath, gameObject.name, "SocialShareDone");
			#elif UNITY_ANDROID
			using (AndroidJavaClass utilsActivity = GetSocialUtils())
			{
				utilsActivity.CallStatic( "smsShare", message, imagePath, gameObject.name, "SocialShareDone");
			}
			#endif

			this.callback = callback;
		}

		public virtual bool IsSMSAvailable()
		{
			#if UNITY_EDITOR
			return false;
			#elif UNITY_IPHONE
			if( isSMSAvailable == null)
				isSMSAvailable = _IsSMSAvailable();
			#elif UNITY_ANDROID
			if( isSMSAvailable == null)
			{
				isSMSAvailable = false;
				using (AndroidJavaClass socialUtils = GetSocialUtils())
				{
					isSMSAvailable = socialUtils.CallStatic<bool>( "isSMSAvailable");
				}
			}
			#else
			return false;
			#endif

			return isSMSAvailable.Value;
		}
		#endregion
	
		#region Email Functions
		public void EmailShare( string subject, string body, string recipient = null, string imagePath = null, Action<bool> callback = null)
		{
			#if UNITY_EDITOR
			// Do nothing
			#elif UNITY_IPHONE
			_EmailShare( recipient, subject, body, imagePath, gameObject.name, "SocialShareDone");
			#elif UNITY_ANDROID
			using (AndroidJavaClass utilsActivity = GetSocialUtils())
			{
				utilsActivity.CallStatic( "emailShare", recipient, subject, body, imagePath, gameObject.name, "SocialShareDone");
			}
			#endif

			this.callback = callback;
		}

		public bool IsEmailAvailable()
		{
			if( isEmailAvailable == null)
			{
				isEmailAvailable = false;
				#if UNITY_EDITOR
				// do nothing
				#elif UNITY_IPHONE
				isEmailAvailable = _IsEmailAvailable();
				#elif UNITY_ANDROID
				isEmailAvailable = true; // all android devices support email
				#endif
			}
			return isEmailAvailable.Value;
		}
		#endregion

		public void SocialShareDone( string result)
		{
			bool isDone;
			if (callback != null && bool.TryParse(result, out isDone))
			{
				callback.Invoke( isDone);
				callback = null;
			}
		}

		private AndroidJavaClass GetSocialUtils()
		{
			return new AndroidJavaClass("se.meldenix.sharing.SharingActivity");
		}

		private AndroidJavaClass GetGeneralUtils()
		{
			return new AndroidJavaClass("se.meldenix.wordbrain.util.GeneralUtils");
		}

		#region Open URLs
		public static void OpenFacebookPage()
		{
			Application.OpenURL("http://www.facebook.com/examplegame/");
		}

		public static void OpenTwitterPage()
		{
			Application.OpenURL("http://www.twitter.com/examplegame");
		}
		#endregion
	} // class
} // namespace

/*
 * Coordinates app-level server work. `Start` polls every half second until the player is logged
 * in. It then logs an app-start event, whose reply sets `ServerLocalTime`, and requests dynamic
 * levels in the current language. A listener re-requests those levels on each later language
 * change. Each time the app resumes, it updates attendance, logs another app-start event and, when
 * logged in, re-reads client settings and products at most once an hour.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Fenlera;
using Spitfire;
using TorroVel;
using UserMethods = Spitfire.UserMethods;

namespace Syreza
{
    public class MasterCommanderBase : Singleton<MasterCommanderBase>
    {
        public DateTime ServerLocalTime { get; private set; }

        public Localization Localization
        {
            get { return Localization.Instance; }
        }

        public LevelManager LevelManager
        {
            get { return LevelManager.Instance; }
        }

        /// <summary>
        /// The daily challenge's stamp card data: the scene's manager, or a new one.
        /// </summary>
        public ChallengeDataManager ChallengeDataManager
        {
            get { return Singleton<ChallengeDataManager>.Instance; }
        }

        public NotificationController NotificationController
        {
            get { return Singleton<NotificationController>.Instance; }
        }

        /// <summary>
        /// Starts at construction time, so a resume within an hour of launch skips the settings and
        /// product requests.
        /// </summary>
        DateTime lastRequestsOnAppResumed = DateTime.Now;

        protected virtual void Awake()
        { }

        protected virtual IEnumerator Start()
        {
            StartCoroutine(CheckForLoginCoroutine());

            UserBehaviour.UpdateUserAttendance();

            yield return null;
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                // resume app here.
                UserBehaviour.UpdateUserAttendance();

                if (Spitfire.UserMethods.IsLoggedIn)
                {
                    TimeSpan timeToNextRequestAllowed = new TimeSpan(1, 0, 0); // we don't allow the same requests befire this period of time (1 hour)
                    // Example: after a resume at 10:00, a resume at 10:30 skips the requests and
                    // one at 11:05 sends them again.
                    if (DateTime.Now - lastRequestsOnAppResumed > timeToNextRequestAllowed)
                    {
                        Common.ReadClientSettings();
                        Commerce.RequestProducts();
                        lastRequestsOnAppResumed = DateTime.Now;
                    }
                }

                TriggerAppStartEvent();
            }
        }

        void TriggerAppStartEvent()
        {
            VelronoEvents.LogEvent ((eventResponse, error) =>
            {
				// The server time is milliseconds since the Unix epoch: 86,400,000 gives
				// 1970-01-02 00:00 before the offset is added.
				ServerLocalTime = new DateTime (1970, 1, 1, 0, 0, 0).AddMilliseconds (eventResponse.ServerTime);
				TimeSpan utcOffset = ServerLocalTime.GetUtcOffset ();
				ServerLocalTime = ServerLocalTime.Add(utcOffset);
            }, VelronoEventType.AppStart);
        }

        IEnumerator CheckForLoginCoroutine()
        {
            while (!Spitfire.UserMethods.IsLoggedIn)
            {
                yield return new WaitForSeconds(0.5f);
            }

            // The first app-start event waits for login, so `ServerLocalTime` stays at its default
            // until then.
            TriggerAppStartEvent();
            OnVelronoLogin();
        }

        void OnVelronoLogin()
        {
            if (Spitfire.UserMethods.IsLoggedIn)
            {
                Debug.Log("Velrono login successful! username = " + Spitfire.UserMethods.Player.username);
                Debug.Log("GETTING DYNAMIC DATABASE");
                string language = Localization.Instance.language.value;
                // Requests the level set for the current language, and then again for each new
                // language chosen; the result replaces the dynamic level database.
                Spitfire.WordBrainMethods.ReadDynamicLevels(language, ReadDynamicLevelsDone);
                Localization.Instance.LocalizationChanged += 
                    newLanguage => Spitfire.WordBrainMethods.ReadDynamicLevels(newLanguage.value, ReadDynamicLevelsDone);
                Fabric.Answers.Answers.LogLogin("Velrono", true, new Dictionary<string, object>
                    {
                        { "UserId", "" + UserMethods.Player.userId },
                        { "AmazonUser", (Environment.Instance.AndroidInstalledFrom == AndroidStore.Amazon).ToString() }
                    });
                AdManager.LogAdTrackingSetting();
            }
        }

        public void ReadDynamicLevelsDone(ServerDynamicLevelSetModel levelSet)
        {
            DynamicLevelDatabase.SetDynamicLevelSet(levelSet);
        }

    }
}

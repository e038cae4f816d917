using System;
using TorroVel;
using Spitfire;
using QueueExecutor = Spitfire.QueueExecutor;
using UniRx;
using UnityEngine;

public class ShareTheLoveMethods {
	private const string ShareLinkKey = "ShareLink";
	private const string InstallCountKey = "InstallCount";
	/// <summary>
	/// Remembers an install seen before anyone subscribed, so a late subscriber still gets the
	/// event.
	/// </summary>
	private bool _friendStartedPlaying;

	private event Action OnFriendStartedPlayingEvent;

	/// <summary>
	/// Adding a handler while a new install is pending raises the event right away.
	/// </summary>
	public event Action OnFriendStartedPlaying {
		add {
			OnFriendStartedPlayingEvent += value;
			if (_friendStartedPlaying)
				TryRaiseOnFriendStartedPlaying ();
		}
		remove {
			OnFriendStartedPlayingEvent -= value;
		}
	}

	public void InitOnLogin (User user) {
		// First we need to create a share with this userId
		// Once we have that response
		// We need to update our local number of installs
		// Then we need to check if there's anything new on the server

		// We don't want to show a 'FRIEND STARTED PLAYING' popup every time.
		// But we do during the session if the number has changed.

		Observable.Do (
			CreateShareLink (user.userId),
			response => { ShareLink = response.link; }
		).Subscribe();

		// The inner Do compares against the stored count before the outer Do overwrites it;
		// reversing them would never detect a new install.
		Observable.Do (
			Observable.Do (
				GetInstallCount (user.userId),
				response => { CheckForNewInstall (response); }
			),
			response => { InstallCount = response.installCount;	}
		).Subscribe();
	}

	/// <summary>
	/// Only a server count above the stored one counts as new; the first run compares against the
	/// default of 0, so any existing installs raise the event.
	/// </summary>
	private void CheckForNewInstall (InstallCountResponse response) {
		var localInstallCount = InstallCount;
		if (response.installCount > localInstallCount) {
			// We have a new install.
			_friendStartedPlaying = true;
			TryRaiseOnFriendStartedPlaying ();
		}
	}

	/// <summary>
	/// False while no link has been stored, since the getter's default is null.
	/// </summary>
	public bool HasShareLink => !string.IsNullOrEmpty (ShareLink);

	public string ShareLink {
		get { return Persistence.Get<string> (ShareLinkKey, null); }
		private set { Persistence.Put (ShareLinkKey, value); }
	}

	public long InstallCount {
		get { return Persistence.Get (InstallCountKey, 0L); }
		private set { Persistence.Put (InstallCountKey, value); }
	}

	/// <summary>
	/// The Subject is not replayed, so a subscriber added after the callback has fired misses the
	/// response.
	/// </summary>
	public IObservable<ShareTheLoveResponse> CreateShareLink (long userId) {
		var createLinkSubject = new Subject<ShareTheLoveResponse> ();
		var request = new CreateShareLinkRequest {
			userId = userId
		};
		QueueExecutor.QueueRequest (request, (response, error) => {
			if (error == null) {
				createLinkSubject.OnNext (response);
				createLinkSubject.OnCompleted ();
			} else {
				createLinkSubject.OnError (new Exception (error.Message));
			}
		});
		return createLinkSubject.AsObservable ();
	}

	public IObservable<InstallCountResponse> GetInstallCount (long userId) {
		var installCountSubject = new Subject<InstallCountResponse> ();
		var request = new InstallCountRequest {
			userId = userId
		};
		QueueExecutor.QueueRequest (request, (response, error) => {
			if (error == null) {
				installCountSubject.OnNext (response);
				installCountSubject.OnCompleted ();
			} else {
				installCountSubject.OnError (new Exception (error.Message));
			}
		});
		return installCountSubject.AsObservable ();
	}

	void TryRaiseOnFriendStartedPlaying () {
		if (OnFriendStartedPlayingEvent != null) {
			OnFriendStartedPlayingEvent ();
			// The pending flag clears only when at least one handler ran.
			_friendStartedPlaying = false;
		}
	}
}

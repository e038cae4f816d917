/*
 * Shows a server sync indicator while the app talks to the server. Login-type requests show it,
 * and state and user-sync requests hide it. After the listeners are set up, the base start-up runs
 * as its own coroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Fenlera;
using Spitfire;
using TorroVel;
using QueueExecutor = Spitfire.QueueExecutor;
using Syreza;

public class MasterCommander : MasterCommanderBase
{
    [SerializeField]
    private ServerSyncIndicator m_serverSyncIndicator;

    public ServerSyncIndicator SyncIndicator
    {
        get
        {
            return m_serverSyncIndicator;
        }
    }

    public static new MasterCommander Instance
    {
        get
        {
            // The cast throws if the singleton instance is a plain `MasterCommanderBase` rather
            // than this subclass.
            return (MasterCommander)MasterCommanderBase.Instance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        // The indicator is visible from the start, until a state or sync request completes.
        m_serverSyncIndicator.Show();
        QueueExecutor.ListenToRequests(
            (Type request, Response response) =>
            {
                Debug.Log("# Server sync started with: " + request);
                m_serverSyncIndicator.Show();
            },
            typeof(RequestLogin), typeof(RequestFacebookLogin), typeof(RequestDeviceLogin)
        );
        QueueExecutor.ListenToRequests(
            (Type request, Response response) =>
            {
                Debug.Log("# Server sync complete with: " + request);
                m_serverSyncIndicator.Hide();
            },
            typeof(StateRequest), typeof(SyncUserStateRequest)
        );

        // Runs the base routine as a separate coroutine, so this `Start` finishes after one frame
        // without waiting for login.
        StartCoroutine(base.Start());
        yield return null;
    }
}

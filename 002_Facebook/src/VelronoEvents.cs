/*
 * Builds analytics event requests and hands them to the request queue. Both LogEvent overloads
 * send a single CSV row of epoch timestamp, numeric event id, screen, element and value under a
 * fixed header; only the first passes a receiver for the response. Both LogCustomEvent overloads
 * send a named custom event, taking tracking variables from a TrackVars object or a dictionary.
 */
using TorroVel;
using Spitfire;
using QueueExecutor = Spitfire.QueueExecutor;
using System.Collections.Generic;
using UnityEngine;

public class VelronoEvents
{
    #region Publics

    public VelronoEvents() { }

    public static void LogEvent(RequestReceiver <EventResponse> receiver, VelronoEventType eventId, string screen = "", string element = "", string value = "")
    {

        // Casting the enum gives its number; e.g. id 3 with screen "Menu" and defaults elsewhere
        // yields "<ts>,3,Menu,,".
        string completeEvent = string.Format("{0},{1},{2},{3},{4}", Utils.GetEpochTimestamp(), (int)eventId, screen, element, value);

        EventRequest request = new EventRequest();
        // Column names must keep the same order as the formatted row.
        request.Header = "ts,eventId,screen,element,value";
        request.Events = new List <string> ();
        request.Events.Add(completeEvent);
        QueueExecutor.QueueRequest(request, receiver);
    }



    public static void LogEvent(VelronoEventType eventId, string screen = "", string element = "", string value = "")
    {
        string completeEvent = string.Format("{0},{1},{2},{3},{4}", Utils.GetEpochTimestamp(), (int)eventId, screen, element, value);

        EventRequest request = new EventRequest();
        request.Header = "ts,eventId,screen,element,value";
        request.Events = new List<string>();
        request.Events.Add(completeEvent);
        QueueExecutor.QueueRequest(request);
    }
    
    public static void LogCustomEvent(string eventName, TrackVars trackVars)
    {
        QueueExecutor.QueueRequest(new RequestRegisterCustomEvent() { eventName = eventName }.TrackVars(trackVars));
    }
    public static void LogCustomEvent(string eventName, Dictionary<string, object> trackVars)
    {
        var request = new RequestRegisterCustomEvent();
        request.eventName = eventName;
        request.AddTrackVarsFromDictionary(trackVars);
        QueueExecutor.QueueRequest(request);
    }

    #endregion
}

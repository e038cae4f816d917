/*
 * Delivers a flag and payload to receivers, which are listed by payload type; EventData is the key
 * for receivers that take only a flag. BroadcastEvent gathers the flag-only list and, when the
 * payload is non-null, the list for TPayload. It then calls each receiver through whichever
 * IGameEventReceiver interface it implements for TFlag. After each delivery, the static
 * EventRecieved hook, when set, gets the flag, its type, the receiver's type and the payload.
 */
using System;
using System.Collections.Generic;

namespace Alexandria.GameGlue
{
  public class GameEventBroadCaster
  {
    public bool Mute;
    public static Action<object, Type, Type, object> EventRecieved;
    private readonly Type m_flagOnlyType = typeof(EventData);
    private Dictionary<Type, List<IGameEventReceiverBase>> m_receivers = new Dictionary<Type, List<IGameEventReceiverBase>>();

    /// <summary>
    /// A null payload type means flag-only. A receiver added twice under one key is called twice.
    /// </summary>
    public void RegisterReceiver(IGameEventReceiverBase receiver, Type payloadType)
    {
      if (payloadType == null)
        payloadType = typeof (EventData);

      if (m_receivers.ContainsKey(payloadType))
      {
        m_receivers[payloadType].Add(receiver);
      }
      else
      {
        m_receivers.Add(payloadType , new List<IGameEventReceiverBase>() {receiver});
      }
    }

    public void DeRegisterReceiver(IGameEventReceiverBase receiver, Type payloadType)
    {
      if (payloadType == null)
        payloadType = typeof(EventData);

      if (m_receivers.ContainsKey(payloadType))
      {
        m_receivers[payloadType].Remove(receiver);
      }
    }

    public void BroadcastEvent<TFlag ,TPayload> (TFlag flag , TPayload payload)
      where TFlag : struct , IConvertible
      where TPayload : class
    {
      List<IGameEventReceiverBase> recievers = null;

      if (m_receivers.ContainsKey(m_flagOnlyType))
      {
        // Copied, so adding payload receivers below never changes the stored list.
        recievers = new List<IGameEventReceiverBase>(m_receivers[m_flagOnlyType]);
      }

      if (payload != null)
      {
        var type = typeof (TPayload);

        if (m_receivers.ContainsKey(type))
        {
          // The stored list is used directly only here; the loop below iterates a copy, so
          // receivers can register or deregister during delivery.
          if (recievers == null)
            recievers = m_receivers[type];
          else
          {
            // A receiver registered under both keys is delivered to once.
            recievers.AddRange(m_receivers[type].FindAll(r => !recievers.Contains(r)));
          }
        }
      }

      if (recievers != null)
      {
        foreach (var receiver in new List<IGameEventReceiverBase>(recievers))
        {
          // A receiver that takes the payload gets it. Otherwise a flag-only receiver gets just
          // the flag, and one implementing neither interface for TFlag is skipped.
          var gameEventReceiver = receiver as IGameEventReceiver<TFlag, TPayload>;
          if (!ReferenceEquals(gameEventReceiver, null))
          {
            gameEventReceiver.OnEventReceived(flag, payload);

            if (EventRecieved != null)
              EventRecieved(flag, typeof (TFlag), gameEventReceiver.GetType(), payload);
          }
          else
          {
            var directFlagReceiver = receiver as IGameEventReceiver<TFlag>;
            if (!ReferenceEquals(directFlagReceiver, null))
            {
              directFlagReceiver.OnEventReceived(flag);

              if (EventRecieved != null)
                EventRecieved(flag, typeof(TFlag), directFlagReceiver.GetType(), null);
            }
          }
        }
      }
    }
  }
}

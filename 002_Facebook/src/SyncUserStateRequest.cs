/*
 * Syncs user state, sending the source user id in the base class's syncSourceUserId field.
 */
using Newtonsoft.Json;
using TorroVel;
using UnityEngine;
using UnityEngine.Purchasing;

[API("game/syreza/syncUserState", description = "SyncSourceUserId should be DeviceUserId, UserId should be FacebookUserId", persisted = true)]
public class SyncUserStateRequest : SyrezaRequest<StateResponse>
{
  [JsonIgnore]
  public long SyncSourceUserId
  {
    get
    {
      // Reads 0 while unset; any value that is set, 0 included, is sent.
      return _syncSourceUserId == null ? 0 : (long) _syncSourceUserId;
    }
    set
    {
      _syncSourceUserId = value;
    }
  }
}

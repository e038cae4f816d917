/*
 * Reports the device as online when Unity sees any reachability, over local area network or
 * carrier data.
 */
using UnityEngine;

public static class ConnectivityHelper
{
    public static bool HasInternetConnection
    {
        get
        {
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
                   || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }
    }
}

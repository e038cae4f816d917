using System;
using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// The request queue of the game's backend component, for callers that have no reference to
    /// it.
    /// </summary>
    public static class QueueExecutor
    {
        public static void ListenToRequests(Action<Type, Response> listener, params Type[] requestTypes)
        {
            Singleton<SpitfireProvider>.Instance.QueueExecutor.ListenToRequests(listener, requestTypes);
        }

        public static void QueueRequest<T>(Request<T> request, RequestReceiver<T> receiver = null) where T : Response
        {
            Singleton<SpitfireProvider>.Instance.QueueExecutor.QueueRequest(request, receiver);
        }
    }
}

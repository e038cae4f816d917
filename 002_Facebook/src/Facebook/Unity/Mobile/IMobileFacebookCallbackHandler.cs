/*
 * Extends the callback handler with three mobile-only completions, each receiving the native
 * response as a raw string message.
 */
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnRefreshCurrentAccessTokenComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);
    }
}

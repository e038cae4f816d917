/*
 * Result contract that adds the access token from a refresh to IResult.
 */
namespace Facebook.Unity
{
    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken
        {
            get;
        }
    }
}

/*
 * Login result contract that adds the resulting access token to IResult.
 */
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        AccessToken AccessToken
        {
            get;
        }
    }
}

/*
 * Internal-only result contract that adds a callback identifier string to IResult.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId
        {
            get;
        }
    }
}

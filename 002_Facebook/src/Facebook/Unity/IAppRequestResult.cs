/*
 * Result contract adding a request identifier and a sequence of recipient strings to IResult.
 */
namespace Facebook.Unity
{
    public interface IAppRequestResult : IResult
    {
        string RequestID
        {
            get;
        }

        System.Collections.Generic.IEnumerable<string> To
        {
            get;
        }
    }
}

/*
 * Base contract that the other result interfaces extend: an error string, a parsed dictionary, the
 * raw response text and a cancellation flag.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;

    public interface IResult
    {
        string Error
        {
            get;
        }

        IDictionary<string, object> ResultDictionary
        {
            get;
        }

        string RawResult
        {
            get;
        }

        bool Cancelled
        {
            get;
        }
    }
}

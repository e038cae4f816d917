/*
 * Result contract adding the identifier of a created post to IResult.
 */
namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
        string PostId
        {
            get;
        }
    }
}

/*
 * Declares a generic callback that receives one result object implementing IResult.
 */
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}

/*
 * Payment result contract adding a 64-bit numeric error code to IResult.
 */
namespace Facebook.Unity
{
    public interface IPayResult : IResult
    {
        long ErrorCode
        {
            get;
        }
    }
}

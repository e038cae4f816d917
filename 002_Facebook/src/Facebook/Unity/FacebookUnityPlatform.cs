/*
 * Lists the platforms the SDK distinguishes; Unknown comes first, so it is the default value.
 */
namespace Facebook.Unity
{
    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }
}

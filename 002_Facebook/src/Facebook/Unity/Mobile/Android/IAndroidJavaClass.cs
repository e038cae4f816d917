/*
 * Abstracts static calls into a Java class, with or without a typed return value.
 */
namespace Facebook.Unity.Mobile.Android
{
    internal interface IAndroidJavaClass
    {
        void CallStatic(string methodName, params object[] args);

        T CallStatic<T>(string methodName);
    }
}

/*
 * Declares InitDelegate, a callback that takes no arguments and returns nothing.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}

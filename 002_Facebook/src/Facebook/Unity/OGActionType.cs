/*
 * Enumerates three action kinds, SEND, ASKFOR and TURN, as plain named values.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}

/// <summary>
/// Published on the MessageBroker when the player completes a level.
/// </summary>
public class LevelCompletedMessage
{
}

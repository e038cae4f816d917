/// <summary>
/// Which colours a themed group takes: the game's own or the running campaign's.
/// </summary>
public enum ThemeType
{
    Default,
    Campaign
}

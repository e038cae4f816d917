/// <summary>
/// How far the player got in one language: the furthest pack and level in it.
/// </summary>
public class Progress
{
    public string language;
    public int currentPack;
    public int currentLevelInPack;

    public Progress(string language)
    {
        this.language = language;
    }
}

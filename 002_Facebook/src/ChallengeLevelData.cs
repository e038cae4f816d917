/// <summary>
/// Board data extended with its challenge day, board index, stamp reward and hint record.
/// </summary>
public class ChallengeLevelData : LevelData
{
	public int       challengeId;
	public int       challengeLevel; 
	public int       numStamps;
	public UsedHint  usedHint;
}

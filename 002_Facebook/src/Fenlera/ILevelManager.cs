namespace Fenlera
{
    /// <summary>
    /// Packs and levels that a level list shows: the shipped ones or today's challenge.
    /// </summary>
    public interface ILevelManager
    {
        int GetPackCount();
        int GetLevelCount(int? packId);
        Level GetLevel(int? packId, int levelId);
        Pack GetPack(int? packId);
    }
}

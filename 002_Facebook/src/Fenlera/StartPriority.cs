namespace Fenlera
{
    /// <summary>
    /// Interstitial numbers for ads asked for outside a board; a board asks with its height.
    /// </summary>
    public static class StartPriority
    {
        public const int START = 0;
    }
}

namespace ObvoTec
{
    /// <summary>
    /// A fullscreen placement (interstitial or rewarded video) as FullscreenAdManager drives it:
    /// set up from its configuration, then loaded and shown through its ad unit.
    /// </summary>
    public interface IFullscreenPlacement
    {
        string Name { get; }
        string AdUnitId { get; }
        string IntervalId { get; }
        bool IsReady { get; }

        void Initialize(AdPlacementConfiguration configuration);
        void SetupEventListeners();
        void RemoveEventListeners();
        void Load();
        void Show();
    }
}

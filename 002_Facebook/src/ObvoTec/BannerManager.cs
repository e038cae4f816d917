namespace ObvoTec
{
    /// <summary>
    /// The game shows no banners, so the banner section of the setup is only logged and nothing is
    /// requested from the ad network.
    /// </summary>
    public class BannerManager
    {
        public BannerManager()
        {
        }

        public void Initialize(AdFormatConfiguration configuration)
        {
            AdSupport.Log("Banner placements in configuration: " + (configuration.HasPlacements ? configuration.placements.Length : 0));
        }

        public void Terminate()
        {
        }
    }
}

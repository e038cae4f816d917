/*
 * Holds one settable url string, which is null until assigned.
 */
namespace TorroVel
{
    public class ImageInfo
    {
        public ImageInfo()
        {
        }

        public string url { get; set; }
    }
}

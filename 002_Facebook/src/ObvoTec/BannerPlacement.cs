using System;

namespace ObvoTec
{
    /// <summary>
    /// A banner placement: name, ad unit and interval id as for every placement.
    /// </summary>
    [Serializable]
    public class BannerPlacement : AdPlacement
    {
    }
}

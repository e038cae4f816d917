/*
 * Result contract adding a list form of the response and a Unity Texture2D to IResult.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    public interface IGraphResult : IResult
    {
        IList<object> ResultList
        {
            get;
        }

        Texture2D Texture
        {
            get;
        }
    }
}

using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// The single store of the player's properties.
    /// </summary>
    public abstract class UserPropertiesBase<T> : Singleton<T> where T : MonoBehaviour
    {
    }
}

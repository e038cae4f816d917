using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A named moment of play (a level started, a word found...) that listeners set on the asset
/// respond to.
/// </summary>
[CreateAssetMenu(menuName = "Systems/Game Event")]
public class GameEvent : ScriptableObject
{
    [SerializeField]
    private UnityEvent m_onRaised = new UnityEvent();

    public UnityEvent OnRaised
    {
        get { return m_onRaised; }
    }

    public void Raise()
    {
        m_onRaised.Invoke();
    }
}

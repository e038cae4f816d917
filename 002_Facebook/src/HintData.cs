using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grant of hints set up as an asset: how many, the reason sent with the deposit, the conditions
/// under which it is given and the event raised once the server has taken it.
/// </summary>
[CreateAssetMenu(menuName = "Systems/Hint Data")]
public class HintData : ScriptableObject
{
    [SerializeField]
    private IntValue m_amount;

    [SerializeField]
    private StringValue m_reason;

    [SerializeField]
    private List<Condition> m_conditions = new List<Condition>();

    [SerializeField]
    private GameEvent m_onGranted;

    public IntValue Amount
    {
        get { return m_amount; }
    }

    public StringValue Reason
    {
        get { return m_reason; }
    }

    public bool ConditionsAreSatisfied()
    {
        return m_conditions.HaveBeenSatisfied();
    }

    /// <summary>
    /// The event is optional.
    /// </summary>
    public void RaiseGrantedEvent()
    {
        if (m_onGranted != null)
        {
            m_onGranted.Raise();
        }
    }
}

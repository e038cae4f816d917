/*
 * A string asset that returns one of two string assets, chosen by whether its list of conditions
 * is satisfied.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Conditional/String", fileName = "NewConditionalStringVariable")]
public class ConditionalStringVariable : StringVariable
{
    [SerializeField]
    private StringValue _satisfiedString;

    [SerializeField]
    private StringValue _unsatisfiedString;

    [SerializeField]
    private List<Condition> _conditions = new List<Condition>();

    public override string Get()
    {
        // The conditions are checked first, and only the chosen asset's Get runs.
        return _conditions.HaveBeenSatisfied() ? _satisfiedString.Get() : _unsatisfiedString.Get();
    }
}

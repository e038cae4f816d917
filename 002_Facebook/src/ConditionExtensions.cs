using System.Collections.Generic;
using System.Linq;

public static class ConditionExtensions
{
    /// <summary>
    /// True when every condition holds; an empty list is satisfied.
    /// </summary>
    public static bool HaveBeenSatisfied(this IEnumerable<Condition> conditions)
    {
        return conditions.All(condition => condition.Evaluate());
    }
}

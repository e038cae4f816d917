/*
 * Condition registered as "CurrentLevel" that compares the player's current level within the pack
 * against a number. The value is converted to int, and =, ==, >=, >, < and <= are supported; an
 * unknown operator logs a warning and evaluates false.
 */
using Syreza;
using Fenlera;

[ConditionIdentifierStubAttribute("CurrentLevel")]
public class CurrentLevelCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object val)
    {
        int value = System.Convert.ToInt32(val);
        // A null operator becomes empty, so it reaches the default branch instead of throwing.
        switch (operatr ?? string.Empty)
        {
        case "=":
        case "==":
            return UserProperties.Instance.playerProgress.GetCurrentLevelInPack() == value;
        case ">=":
            return UserProperties.Instance.playerProgress.GetCurrentLevelInPack() >= value;
        case ">":
            return UserProperties.Instance.playerProgress.GetCurrentLevelInPack() > value;
        case "<":
            return UserProperties.Instance.playerProgress.GetCurrentLevelInPack() < value;
        case "<=":
            return UserProperties.Instance.playerProgress.GetCurrentLevelInPack() <= value;
        default:
            UnityEngine.Debug.LogWarning("[CurrentLevel] Invalid operator: " + operatr);
            break;
        }

        return false;
    }

    #endregion
}

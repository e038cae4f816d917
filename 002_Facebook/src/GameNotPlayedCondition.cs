/*
 * Condition "GameNotPlayed" that is true unless the player's application id list contains the
 * given id. The operator is ignored, and a missing player or list counts as not played.
 */
using Fenlera;
using Spitfire;

[ConditionIdentifierStubAttribute("GameNotPlayed")]
public class GameNotPlayedCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        var user = UserMethods.Player;
        if (user != null && user.applications != null)
        {
            var id = System.Convert.ToInt32(value);
            for (int i = 0, count = user.applications.Count; i < count; i++)
            {
                var application = user.applications[i];
                if (application == id)
                {
                    return false;
                }
            }
        }

        return true;
    }

    #endregion
}

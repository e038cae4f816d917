/*
 * Condition "CurrentView" that matches the current navigation view's screen by comparing enum
 * names as strings. Only = and != are handled; any other operator, or a current view that is not a
 * WBViewController, gives false.
 */
using Syreza;
using Fenlera;

[ConditionIdentifierStubAttribute("CurrentView")]
public class CurrentViewCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        var view = NavigationManager.Instance.CurrentView as WBViewController;
        if (view != null)
        {
            switch (operatr ?? string.Empty)
            {
            case "=":
                return view.Screen.ToString() == value.ToString();
            case "!=":
                return view.Screen.ToString() != value.ToString();
            default:
                UnityEngine.Debug.LogWarningFormat("[CurrentViewCondition] Operator {0} not supported", operatr);
                break;
            }
        }

        return false;
    }

    #endregion
}

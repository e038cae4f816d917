/*
 * Condition "PlatformIs" that checks the running platform against a case-insensitive name and
 * ignores the operator. ios, iphone and ipad share one check, as do facebook and webgl, while
 * amazon tests the Android install store rather than the runtime platform. Unknown names log a
 * warning and evaluate true.
 */
using Fenlera;
using Syreza;

[ConditionIdentifierStubAttribute("PlatformIs")]
public class PlatformIsCondition : IConditionEvaluator
{
    #region IConditionEvaluator implementation

    public bool Evaluate(string operatr, object value)
    {
        
        var stringValue = System.Convert.ToString(value);

        switch (stringValue.ToLower())
        {
        case "amazon":
            return Environment.Instance.AndroidInstalledFrom == Syreza.AndroidStore.Amazon;
        case "android":
            return AppUtils.Platform == UnityEngine.RuntimePlatform.Android;
        case "ios":
        case "iphone":
        case "ipad":
            return AppUtils.Platform == UnityEngine.RuntimePlatform.IPhonePlayer;
        case "facebook":
        case "webgl":
            return AppUtils.Platform == UnityEngine.RuntimePlatform.WebGLPlayer;
        }
       
        UnityEngine.Debug.LogWarningFormat("[PlatformIsCondition] Unknown platform {0}", value);
        return true;
    }

    #endregion
}

/*
 * A choice alert view whose Init only hands the data to its base.
 */
using Syreza;
using Fenlera;
using UnityEngine.UI;

public class CharityPopupHandler : ChoiceAlertViewNew
{

    public override void Init(AlertViewData data)
    {
        base.Init(data);
    }
}

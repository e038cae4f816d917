/*
 * A bool asset created from the Variables menu. Get returns the value set in the inspector, and
 * subclasses can rewrite that value through Value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Constants/Bool", fileName = "NewBoolVariable")]
public class BoolValue : BoolVariable
{
    [SerializeField]
    private bool _value;

    protected bool Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override bool Get()
    {
        return _value;
    }
}
